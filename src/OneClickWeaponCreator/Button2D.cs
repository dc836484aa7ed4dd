using UnityEngine;
using UnityEngine.UI;

namespace RALNEVAN.OneClickWeaponCreator
{
    /// <summary>
    /// A UI button: a click on its Button runs DoWhenDetected.
    /// </summary>
    public class Button2D : MonoBehaviour
    {
        private void Start()
        {
            Load();
        }

        protected virtual void Load()
        {
            GetComponent<Button>().onClick.AddListener(DoWhenDetected);
        }

        protected virtual void DoWhenDetected()
        {
        }
    }
}
