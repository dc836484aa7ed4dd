/*
 * Reinforcement box whose action, after the base behaviour, reloads the main character's
 * basic-gun-type weapons when a main character exists.
 */
using UnityEngine;

namespace RALNEVAN.OneClickWeaponCreator
{
    public class WeaponRecharger_BasicGun : GenericReinforcementBox
    {
        protected override void BoxAction()
        {
            base.BoxAction();
            if (MainCharacter.Singleton)
            {
                MainCharacter.Singleton.ReloadBasicGunTypeWeapons();
            }
        }
    }
}
