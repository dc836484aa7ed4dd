using UnityEngine;

namespace RALNEVAN.Generic
{
    /// <summary>
    /// Marks an object that can be destroyed by damage; a vehicle's Real body drops it.
    /// </summary>
    public class DestructibleObject : MonoBehaviour
    {
    }
}
