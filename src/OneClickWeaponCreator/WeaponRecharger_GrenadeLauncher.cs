/*
 * Reinforcement box whose action, after the base behaviour, reloads the main character's
 * grenade-launcher-type weapons when a main character exists.
 */
using UnityEngine;

namespace RALNEVAN.OneClickWeaponCreator
{
    public class WeaponRecharger_GrenadeLauncher : GenericReinforcementBox
    {
        protected override void BoxAction()
        {
            base.BoxAction();
            if (MainCharacter.Singleton)
            {
                MainCharacter.Singleton.ReloadGrenadeLauncherTypeWeapons();
            }
        }
    }
}
