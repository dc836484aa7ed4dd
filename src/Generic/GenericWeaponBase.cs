using UnityEngine;

namespace RALNEVAN.Generic
{
    /// <summary>
    /// Base of every weapon.
    /// </summary>
    public class GenericWeaponBase : MonoBehaviour
    {
    }
}
