using UnityEngine;

namespace RALNEVAN.OneClickWeaponCreator
{
    /// <summary>
    /// A button in the 3D scene: a mouse press whose ray from the main camera hits its collider
    /// runs DoWhenDetected.
    /// </summary>
    public class Button3D : MonoBehaviour
    {
        [HideInInspector]
        public bool selected = false;

        private void Start()
        {
            Load();
        }

        private void Update()
        {
            if (Input.GetMouseButtonDown(0) && Camera.main)
            {
                RaycastHit hit;
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit) && hit.collider.gameObject == this.gameObject)
                {
                    DoWhenDetected();
                }
            }
            UpdateExtended();
        }

        protected virtual void Load()
        {
        }

        protected virtual void DoWhenDetected()
        {
        }

        protected virtual void UpdateExtended()
        {
        }

        public virtual void ResetMissingScriptsFinderVariables()
        {
        }
    }
}
