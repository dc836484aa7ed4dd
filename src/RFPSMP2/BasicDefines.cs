/*
 * Holds a single static version string for this part of the project.
 */
using UnityEngine;

namespace RALNEVAN.RFPSMP2
{
    public class BasicDefines
    {
        public static string VERSION = "2.1.8.7";
    }
}
