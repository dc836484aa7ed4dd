using UnityEngine;
using UnityEngine.EventSystems;

namespace RALNEVAN.SpecialInput
{
    /// <summary>
    /// On-screen joystick: the pointer dragged away from where it was pressed gives each axis from
    /// -1 to 1, reached at movementRange pixels; zero once released.
    /// </summary>
    public class RALNEVANNewJoystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        public static RALNEVANNewJoystick Singleton = null;

        public float movementRange = 100.0f;

        private Vector2 pressPosition = Vector2.zero;
        private Vector2 joystickInput = Vector2.zero;

        public Vector2 JoystickInput
        {
            get { return joystickInput; }
        }

        private void Awake()
        {
            Singleton = this;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            pressPosition = eventData.position;
            joystickInput = Vector2.zero;
        }

        public void OnDrag(PointerEventData eventData)
        {
            Vector2 delta = eventData.position - pressPosition;
            joystickInput = new Vector2(Mathf.Clamp(delta.x / movementRange, -1.0f, 1.0f), Mathf.Clamp(delta.y / movementRange, -1.0f, 1.0f));
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            joystickInput = Vector2.zero;
        }
    }
}
