/*
 * Reinforcement box whose action, after the base behaviour, adds a missile to the main character's
 * bazooka-type weapons if one exists.
 */
using UnityEngine;

namespace RALNEVAN.OneClickWeaponCreator
{
    public class MisilRecharger : GenericReinforcementBox
    {
        protected override void BoxAction()
        {
            base.BoxAction();
            if (MainCharacter.Singleton)
            {
                MainCharacter.Singleton.AddANewMisilToBazookaTypeWeapons();
            }
        }
    }
}
