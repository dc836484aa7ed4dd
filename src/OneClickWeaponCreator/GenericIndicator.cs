using UnityEngine;

namespace RALNEVAN.OneClickWeaponCreator
{
    /// <summary>
    /// A mark over an object, shown only while isActive.
    /// </summary>
    public class GenericIndicator : MonoBehaviour
    {
        public bool isActive = true;
        public GameObject mark;

        private void Update()
        {
            if (mark)
            {
                mark.SetActive(isActive);
            }
        }
    }
}
