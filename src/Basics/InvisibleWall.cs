using UnityEngine;
using System.Collections.Generic;

namespace RALNEVAN.Basics
{
    /// <summary>
    /// A wall that only blocks the player: it shows nothing, and bullets, grenades and missiles
    /// ignore it.
    /// </summary>
    public class InvisibleWall : MonoBehaviour
    {
        public static List<InvisibleWall> invisibleWallList = new List<InvisibleWall>();

        private void Awake()
        {
            invisibleWallList.Add(this);
            if (GetComponent<Renderer>())
            {
                GetComponent<Renderer>().enabled = false;
            }
        }

        private void OnDestroy()
        {
            invisibleWallList.Remove(this);
        }
    }
}
