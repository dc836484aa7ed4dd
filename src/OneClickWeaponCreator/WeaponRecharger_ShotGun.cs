using UnityEngine;

namespace RALNEVAN.OneClickWeaponCreator
{
    /// <summary>
    /// This shotgun box calls the machine-gun reload, ReloadMachineGunTypeWeapons.
    /// </summary>
    public class WeaponRecharger_ShotGun : GenericReinforcementBox
    {
        protected override void BoxAction()
        {
            base.BoxAction();
            if (MainCharacter.Singleton)
            {
                MainCharacter.Singleton.ReloadMachineGunTypeWeapons();
            }
        }
    }
}
