using UnityEngine;

namespace RALNEVAN.Basics
{
    public class BasicDefines
    {
        /// <summary>
        /// A point far away from any scene, meaning "nowhere".
        /// </summary>
        public static readonly Vector3 TOO_FAR_POSITION = new Vector3(99999.0f, 99999.0f, 99999.0f);
    }
}
