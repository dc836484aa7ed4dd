using UnityEngine;

namespace RALNEVAN.SpecialInput
{
    /// <summary>
    /// Named axes and buttons, read from the engine's input on every platform.
    /// </summary>
    public static class RALNEVANCrossPlatformInputManager
    {
        public static float GetAxis(string name)
        {
            return Input.GetAxis(name);
        }

        public static bool GetButton(string name)
        {
            return Input.GetButton(name);
        }

        public static bool GetButtonUp(string name)
        {
            return Input.GetButtonUp(name);
        }
    }
}
