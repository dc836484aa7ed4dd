using UnityEngine;

namespace RALNEVAN.Generic
{
    /// <summary>
    /// Base of every vehicle the player can get into.
    /// </summary>
    public class GenericManageableVehicle : MonoBehaviour
    {
    }
}
