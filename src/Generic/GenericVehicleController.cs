using UnityEngine;

namespace RALNEVAN.Generic
{
    /// <summary>
    /// Base of every vehicle's driving controller.
    /// </summary>
    public class GenericVehicleController : MonoBehaviour
    {
    }
}
