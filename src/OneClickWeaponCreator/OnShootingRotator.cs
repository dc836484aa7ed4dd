/*
 * Rotates its object by rotationVector degrees every frame while the main character wants action;
 * the step is per frame, not scaled by time.
 */
using UnityEngine;

namespace RALNEVAN.OneClickWeaponCreator
{
    public class OnShootingRotator : MonoBehaviour
    {
        public Vector3 rotationVector = Vector3.zero;

        private void Update()
        {
            if (MainCharacter.Singleton && MainCharacter.Singleton.GetWeWantAction())
            {
                this.transform.Rotate(rotationVector);
            }
        }
    }
}
