using UnityEngine;

namespace RALNEVAN.Generic
{
    /// <summary>
    /// Base of the player character: its Update runs the subclass's UpdateExtended.
    /// </summary>
    public class GenericMainCharacter : MonoBehaviour
    {
        private void Update()
        {
            UpdateExtended();
        }

        protected virtual void UpdateExtended()
        {
        }

        public virtual bool GetHaveRecenltyShooteed()
        {
            return false;
        }
    }
}
