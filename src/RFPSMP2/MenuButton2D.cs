/*
 * Menu button that, when the base detection fires, hands itself to MenuHandler if one exists,
 * otherwise to MenuHandler2; with neither present only the base behaviour runs.
 */
using UnityEngine;
using RALNEVAN.OneClickWeaponCreator;
using RALNEVAN.Generic;

namespace RALNEVAN.RFPSMP2
{
    public class MenuButton2D : RALNEVAN.OneClickWeaponCreator.Button2D
    {
        protected override void Load()
        {
            base.Load();
        }

        protected override void DoWhenDetected()
        {
            base.DoWhenDetected();
            if (MenuHandler.Singleton != null)
            {
                MenuHandler.Singleton.HandleButton(this);
            }
            else if (MenuHandler2.Singleton != null)
            {
                MenuHandler2.Singleton.HandleButton(this);
            }
        }
    }
}
