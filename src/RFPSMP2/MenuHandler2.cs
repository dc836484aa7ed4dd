using UnityEngine;

namespace RALNEVAN.RFPSMP2
{
    /// <summary>
    /// The menu handler of scenes without a MenuHandler; buttons do the same there.
    /// </summary>
    public class MenuHandler2 : MenuHandler
    {
        public static new MenuHandler2 Singleton = null;

        private void Awake()
        {
            Singleton = this;
        }
    }
}
