/*
 * Static kill tallies shared by all enemies; destroying this component zeroes the per-scene and
 * per-wave tallies but keeps the since-start one.
 */
using UnityEngine;

namespace RALNEVAN.OneClickWeaponCreator
{
    public class BasicCounters : MonoBehaviour 
    {
        public static int NUM_KILLED_ENEMIES_SINCE_START = 0;
        public static int NUM_KILLED_ENEMIES_PER_SCENE = 0;
        public static int NUM_KILLED_ENEMIES_PER_WAVE = 0;

        void OnDestroy()
        {
            NUM_KILLED_ENEMIES_PER_SCENE = 0;
            NUM_KILLED_ENEMIES_PER_WAVE = 0;
        }
    }
}
