using UnityEngine;

namespace RALNEVAN.OneClickWeaponCreator
{
    /// <summary>
    /// Ammo box that refills shotgun weapons after the base box action.
    /// </summary>
    public class WeaponRecharger_ShotGun : GenericReinforcementBox
    {
        protected override void BoxAction()
        {
            base.BoxAction();
            if (MainCharacter.Singleton)
            {
                MainCharacter.Singleton.ReloadShotGunTypeWeapons();
            }
        }
    }
}
