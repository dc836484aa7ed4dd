/*
 * 3D menu button that bobs along a vertical spline and spins while selected. Load records the
 * starting pose and, when hasMovementSpline is set, builds a three-point up-down-up spline
 * starting at a random length, giving each button its own phase. UpdateExtended places the button
 * at its original position plus the spline point, then advances the spline. DoWhenDetected
 * forwards to whichever menu handler exists and marks the button selected, and
 * ResetMissingScriptsFinderVariables clears that flag.
 */
using UnityEngine;
using RALNEVAN.OneClickWeaponCreator;
using RALNEVAN.Generic;

namespace RALNEVAN.RFPSMP2
{
    public class MenuButton3D : RALNEVAN.OneClickWeaponCreator.Button3D
    {
        private GenericSplineFunction movementSpline;
        public bool hasMovementSpline = true;

        private Vector3 originalPosition = Vector3.zero;
        private Quaternion originalRotation = Quaternion.identity;

        protected override void Load()
        {
            base.Load();
            // The pose is captured here because UpdateExtended rebuilds position and rotation from
            // it every frame.
            this.originalPosition = this.transform.position;
            this.originalRotation = this.transform.rotation;
            if (hasMovementSpline)
            {
                this.movementSpline = new GenericSplineFunction();
                this.movementSpline.AddPoint(new Vector3(0, 1, 0), false);
                this.movementSpline.AddPoint(new Vector3(0, -1, 0), true);
                this.movementSpline.AddPoint(new Vector3(0, 1, 0), true);
                // A random starting length along the spline.
                this.movementSpline.ActualLength = Random.Range(0, this.movementSpline.TotalLength);
            }
        }

        public override void ResetMissingScriptsFinderVariables()
        {
            base.ResetMissingScriptsFinderVariables();
            selected = false;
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
            selected = true;
        }

        protected override void UpdateExtended()
        {
            base.UpdateExtended();
            if (this.selected)
            {
                // Spins 900 degrees per second about the local z axis while selected; otherwise
                // the rotation snaps back to the recorded one.
                this.transform.Rotate(new Vector3(0, 0, 1), 900 * Time.deltaTime);
            }
            else
            {
                this.transform.rotation = this.originalRotation;
            }
            if (hasMovementSpline)
            {
                // The position is an offset from the recorded start, so the button stays on its
                // spline path rather than drifting.
                this.transform.position = this.originalPosition + this.movementSpline.GetActualPoint();
                // Advances the spline by 600 × deltaTime after placing the button, so the new
                // point shows on the next frame.
                this.movementSpline.Update(600.0f * Time.deltaTime);
            }
        }
    }
}
