using UnityEngine;

namespace RALNEVAN.RFPSMP2
{
    /// <summary>
    /// Present in scenes with vehicles the player can use.
    /// </summary>
    public class VehicleHandler : MonoBehaviour
    {
        public static VehicleHandler Singleton = null;

        private void Awake()
        {
            Singleton = this;
        }
    }
}
