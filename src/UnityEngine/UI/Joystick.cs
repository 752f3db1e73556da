/*
 * Turns pointer input on a UI control into a 2D axis. Pointer down only announces that a drag has
 * started, so the axis stays zero until the first drag event. Each drag sets the axis to the
 * pointer's offset from the control's centre divided by radius, capped at length 1. Pointer up
 * resets the axis to zero, sends that value, and then announces the end of the drag.
 */
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Joystick", 36), RequireComponent(typeof(RectTransform))]
    public class Joystick : UIBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler, IDragHandler
    {
        [System.Serializable]
        public class ValueEvent : UnityEvent<Vector2>
        {
        }
        [System.Serializable]
        public class DragEvent : UnityEvent<bool>
        {
        }
        public ValueEvent OnValueChange;
        public DragEvent OnDragChange;

        /// <summary>
        /// Pointer distance from the centre, in screen pixels, that gives a full axis.
        /// </summary>
        public float radius = 100f;

        public Vector2 JoystickAxis { get; private set; }

        public void OnPointerDown(PointerEventData eventData)
        {
            OnDragChange.Invoke(true);
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Offset from the control's centre over the radius, clamped to length 1.
            Vector2 axis = (eventData.position - (Vector2)transform.position) / radius;
            // With radius 100, a pointer 300 px right and 400 px up gives (3, 4), of length 5,
            // which becomes (0.6, 0.8).
            if (axis.magnitude > 1)
            {
                axis = axis / axis.magnitude;
            }
            JoystickAxis = axis;
            OnValueChange.Invoke(JoystickAxis);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            JoystickAxis = Vector2.zero;
            OnValueChange.Invoke(JoystickAxis);
            OnDragChange.Invoke(false);
        }
    }
}
