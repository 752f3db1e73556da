/*
 * Turns one held pointer on a screen area into per-step movement deltas and a hold duration. While
 * the pointer is held, FixedUpdate sends the movement since the previous step through
 * OnDragChange. Once the hold passes 20 steps, it also sends the steps held beyond 20 through
 * OnKeepTouching. On release, OnPointerUp sends a zero delta. The next FixedUpdate then sends the
 * final count through OnKeepTouchingEnd, if it passed 20, and resets it.
 */
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [AddComponentMenu("UI/DragScreen", 36), RequireComponent(typeof(RectTransform))]
    public class DragScreen : UIBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler
    {
        [SerializeField]
        Vector2 _axis;

        [System.Serializable]
        public class DragEvent : UnityEvent<Vector2>
        {
        }
        /// <summary>
        /// Fixed steps since the hold began; a 35-step hold reports 15.
        /// </summary>
        int counter = 0;
        [System.Serializable]
        public class KeepTouchEvent : UnityEvent<int>
        {
        }
        public DragEvent OnDragChange;
        public KeepTouchEvent OnKeepTouching,OnKeepTouchingEnd;

        bool pointerDown;
        public void setPointer(int pointer)
        {
            pointerID = pointer;
        }

        int pointerID;
        Vector3 lastMousePos = Vector3.zero;
        Vector3 beginMousePos = Vector3.zero;
        bool isDown = false;

        public void OnPointerDown(PointerEventData eventData)
        {
            // Only the first pointer counts until it is released, so a second finger is ignored.
            if (isDown)
            {
                return;
            }
            isDown = true;
            pointerID = eventData.pointerId;
            Vector3 fresh = Input.mousePosition;
            // When touches exist, the event position is used instead of the mouse position.
            if (Input.touchCount > 0)
            {
                fresh = eventData.position;
            }
            lastMousePos = fresh;
            pointerDown = true;
            beginMousePos = fresh;
        }
        public void OnPointerUp(PointerEventData eventData)
        {

            pointerDown = false;

            _axis = Vector2.zero;
            OnDragChange.Invoke(_axis);
            isDown = false;
            pointerID = -1;
        }

        void OnDeselect()
        {
            _axis = Vector2.zero;
        }
        private void FixedUpdate() 
        {
            if (pointerDown)
            {
                Vector3 mousePos = Input.mousePosition;
                if (Input.touchCount > 0)
                {
                    // pointerID is used as an index into the current touches and is lowered until
                    // valid: id 2 with one touch becomes 0.
                    while ((pointerID > Input.touchCount - 1) && (Input.touchCount - 1 >= 0))
                    {
                        pointerID--;
                    }
                    mousePos = Input.GetTouch(pointerID).position;
                }
                counter++;
                if (counter > 20)
                {
                    OnKeepTouching.Invoke(counter-20);
                }
                
                // The delta is measured from the previous step, so a pointer held still sends (0,
                // 0).
                _axis.x = (mousePos.x - lastMousePos.x);
                _axis.y = (mousePos.y - lastMousePos.y);
                lastMousePos = mousePos;
                OnDragChange.Invoke(_axis);
            }
            else
            {
                if (counter > 20)
                {
                    OnKeepTouchingEnd.Invoke(counter-20);
                }
                counter = 0;
            }
        }

    }
}
