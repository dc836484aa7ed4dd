using UnityEngine;

namespace RALNEVAN.OneClickCarCreator
{
    public static class BasicFunctions
    {
        /// <summary>
        /// t or the nearest of its parents with a CarController, or null.
        /// </summary>
        public static CarController GetParentCarController(Transform t)
        {
            for (Transform actualT = t; actualT != null; actualT = actualT.parent)
            {
                CarController controller = actualT.GetComponent<CarController>();
                if (controller)
                {
                    return controller;
                }
            }
            return null;
        }
    }
}
