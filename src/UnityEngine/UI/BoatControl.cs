/*
 * Tracks whether the left and right buttons are held and reports a steering value through
 * OnKeepTouching every frame: 0 for both, -1 for left only, 1 for right only and -10000 for
 * neither. A press is matched by the name of the object under the pointer, while release and exit
 * match the object where the press began. Disabling clears both buttons and sends -10000.
 */
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/BoatControl", 36), RequireComponent(typeof(RectTransform))]
    public class BoatControl : UIBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler, IPointerExitHandler
    {
        /// <summary>
        /// ahead has the value 0, which Update sends when both buttons are held.
        /// </summary>
        public enum direction
        {
             ahead, left, right
        }

        bool leftDown = false;
        bool rightDown = false;
        [System.Serializable]
        public class KeepTouchEvent : UnityEvent<int>
        {
        }
        public KeepTouchEvent OnKeepTouching;

        /// <summary>
        /// Only objects named exactly "leftButton" or "rightButton" are recorded; presses on
        /// anything else are ignored.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.pointerCurrentRaycast.gameObject.name.Equals("leftButton"))
            {
                leftDown = true;
            }
            else if (eventData.pointerCurrentRaycast.gameObject.name.Equals("rightButton"))
            {
                rightDown = true;
            }
        }

        void OnDisable()
        {
            rightDown = false;
            leftDown = false;
            OnKeepTouching.Invoke(-10000);
        }

        /// <summary>
        /// Uses the press raycast rather than the current one, so sliding off a button before
        /// releasing still clears the button that was pressed.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.pointerPressRaycast.gameObject.name.Equals("leftButton"))
            {
                leftDown = false;
            }
            else if (eventData.pointerPressRaycast.gameObject.name.Equals("rightButton"))
            {
                rightDown = false;
            }

        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (eventData == null) return;
            if (eventData.pointerPressRaycast.gameObject.name.Equals("leftButton"))
            {
                leftDown = false;
            }
            else if (eventData.pointerPressRaycast.gameObject.name.Equals("rightButton"))
            {
                rightDown = false;
            }           
        }
   
        /// <summary>
        /// Sends a value every frame, including repeated -10000 while idle, so listeners receive a
        /// steady stream.
        /// </summary>
        void Update()
        {
            if (leftDown && rightDown)
            {
                OnKeepTouching.Invoke(0);
            }
            else if (leftDown)
            {
                OnKeepTouching.Invoke(-1);
            }
            else if (rightDown)
            {
                OnKeepTouching.Invoke(1);
            }
            else
            {
                OnKeepTouching.Invoke(-10000);
            }
        }
    }
}
