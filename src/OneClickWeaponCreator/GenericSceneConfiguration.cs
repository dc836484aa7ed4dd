/*
 * Keeps the night flag on each instance but difficulty and pause as statics, so code can read them
 * without any instance; Awake points Singleton at the last instance to wake.
 */
using UnityEngine;

namespace RALNEVAN.OneClickWeaponCreator
{
    /// <summary>
    /// Scene-wide settings: day or night, difficulty and pause.
    /// </summary>
    public class GenericSceneConfiguration : MonoBehaviour
    {
        public enum Difficulty
        {
            easy,
            medium,
            hard
        }

        public static GenericSceneConfiguration Singleton = null;
        public static Difficulty DIFFICULTY_MODE = Difficulty.easy;
        public static bool PAUSE_MODE = false;

        public bool NightScene = false;

        private void Awake()
        {
            Singleton = this;
        }
    }
}
