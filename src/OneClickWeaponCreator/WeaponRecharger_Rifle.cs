/*
 * Reinforcement box whose action, after the base behaviour, reloads the main character's AK-type
 * weapons when a main character exists.
 */
using UnityEngine;

namespace RALNEVAN.OneClickWeaponCreator
{
    public class WeaponRecharger_Rifle : GenericReinforcementBox
    {
        protected override void BoxAction()
        {
            base.BoxAction();
            if (MainCharacter.Singleton)
            {
                MainCharacter.Singleton.ReloadAKTypeWeapons();
            }
        }
    }
}
