/*
 * Reinforcement box whose action, after the base behaviour, reloads the main character's
 * bazooka-type weapons when a main character exists.
 */
using UnityEngine;

namespace RALNEVAN.OneClickWeaponCreator
{
    public class WeaponRecharger_Bazooka : GenericReinforcementBox
    {
        protected override void BoxAction()
        {
            base.BoxAction();
            if (MainCharacter.Singleton)
            {
                MainCharacter.Singleton.ReloadBazookaTypeWeapons();
            }
        }
    }
}
