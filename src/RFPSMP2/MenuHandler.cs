using UnityEngine;

namespace RALNEVAN.RFPSMP2
{
    /// <summary>
    /// Runs the menu buttons: a pressed button loads the scene its name names.
    /// </summary>
    public class MenuHandler : MonoBehaviour
    {
        public static MenuHandler Singleton = null;

        private void Awake()
        {
            Singleton = this;
        }

        public void HandleButton(MonoBehaviour button)
        {
            Debug.Log("Menu button pressed: " + button.name);
            Application.LoadLevel(button.name);
        }
    }
}
