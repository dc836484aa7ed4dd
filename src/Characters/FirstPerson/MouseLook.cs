/*
 * Turns look deltas into rotations: yaw goes to the character and pitch to the camera, and
 * ApplyRotation rebuilds both from CameraRotation.
 */
using UnityEngine;

namespace RALNEVAN.Characters.FirstPerson
{
    /// <summary>
    /// The first-person look: CameraRotation.x is the camera pitch and CameraRotation.y the
    /// character's yaw, both in degrees.
    /// </summary>
    public class MouseLook
    {
        public float XSensitivity = 2.0f;
        public float YSensitivity = 2.0f;
        public float MinimumX = -90.0f;
        public float MaximumX = 90.0f;
        public Vector2 CameraRotation = Vector2.zero;

        public void LookRotation(Transform character, Transform camera, float yawDelta, float pitchDelta)
        {
            // Yaw is read back from the character on each call, so it is never clamped. Pitch
            // accumulates and is clamped, e.g. 85 minus a delta of -5 at sensitivity 2 gives 95,
            // which is held at 90.
            CameraRotation.y = character.localRotation.eulerAngles.y + yawDelta * XSensitivity;
            CameraRotation.x = Mathf.Clamp(CameraRotation.x - pitchDelta * YSensitivity, MinimumX, MaximumX);
            ApplyRotation(character, camera);
        }

        public void ApplyRotation(Transform character, Transform camera)
        {
            character.localRotation = Quaternion.Euler(0.0f, CameraRotation.y, 0.0f);
            camera.localRotation = Quaternion.Euler(CameraRotation.x, 0.0f, 0.0f);
        }
    }
}
