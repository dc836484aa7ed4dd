/*
 * Picks the closest working decoy within reach of a position; enemies call it through Singleton,
 * which the most recently awoken DecoyHandler sets.
 */
using UnityEngine;
using RALNEVAN.Basics;

namespace RALNEVAN.OneClickWeaponCreator
{
    /// <summary>
    /// Tells enemies where the nearest working decoy is.
    /// </summary>
    public class DecoyHandler : MonoBehaviour
    {
        public static DecoyHandler Singleton = null;

        private void Awake()
        {
            Singleton = this;
        }

        /// <summary>
        /// The nearest working decoy whose Influence reaches position, or TOO_FAR_POSITION.
        /// </summary>
        public Vector3 GetNearDecoyPosition(Vector3 position)
        {
            Vector3 nearest = BasicDefines.TOO_FAR_POSITION;
            float nearestDistance = float.MaxValue;
            for (int i = 0; i < GenericDecoy.decoyList.Count; i++)
            {
                GenericDecoy decoy = GenericDecoy.decoyList[i];
                float distance = Vector3.Distance(decoy.transform.position, position);
                // A decoy counts only while working and strictly inside its Influence radius; on
                // equal distances the earlier decoy in the list is kept, since the test is
                // strictly less.
                if (decoy.GetIsWorking() && distance < decoy.Influence && distance < nearestDistance)
                {
                    nearest = decoy.transform.position;
                    nearestDistance = distance;
                }
            }
            // With no decoy in the list, or none qualifying, this is still TOO_FAR_POSITION.
            return nearest;
        }
    }
}
