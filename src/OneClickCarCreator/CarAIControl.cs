using UnityEngine;

namespace RALNEVAN.OneClickCarCreator
{
    /// <summary>
    /// The car's traffic driver; ManageableVehicle switches it off when the player takes the car.
    /// </summary>
    public class CarAIControl : MonoBehaviour
    {
    }
}
