using UnityEngine;

namespace RALNEVAN.Generic
{
    /// <summary>
    /// Flags of a traffic object that the vehicle scripts set.
    /// </summary>
    public class GenericBaseOfAll : MonoBehaviour
    {
        public bool makeItRealAllowed = true;
        public bool forceImpostorStoppedIfExists = false;
        public bool outofPathVehicle = false;
    }
}
