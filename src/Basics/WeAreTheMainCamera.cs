using UnityEngine;

namespace RALNEVAN.Basics
{
    /// <summary>
    /// Marks the camera that really renders the scene; scripts prefer it over Camera.main.
    /// </summary>
    public class WeAreTheMainCamera : MonoBehaviour
    {
        public static Camera RealCamera = null;

        private void OnEnable()
        {
            RealCamera = GetComponent<Camera>();
        }

        private void OnDisable()
        {
            if (RealCamera == GetComponent<Camera>())
            {
                RealCamera = null;
            }
        }
    }
}
