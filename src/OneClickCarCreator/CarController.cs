using UnityEngine;
using RALNEVAN.Generic;

namespace RALNEVAN.OneClickCarCreator
{
    /// <summary>
    /// The car's driving controller; ManageableVehicle switches it on while the player drives.
    /// </summary>
    public class CarController : GenericVehicleController
    {
    }
}
