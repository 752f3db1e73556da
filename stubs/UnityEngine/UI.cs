// Stand-in for Unity's UI, event system and events: controls that hold their values, pointer interfaces,
// and UnityEvents with persistent (scene-wired) and runtime listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        readonly List<(Object target, string method, object argument)> persistent = new List<(Object, string, object)>();
        internal readonly List<Delegate> runtime = new List<Delegate>();

        /// <summary>A listener as a scene wires it: target, public method, and an optional constant argument.
        /// Instantiate copies it onto the copy's objects; AddListener listeners are not copied.</summary>
        public void AddPersistentListener(Object target, string method, object argument = null) => persistent.Add((target, method, argument));

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var p in persistent)
                copy.persistent.Add(((Object)Engine.Remap(p.target, map), p.method, Engine.Remap(p.argument, map)));
            return copy;
        }

        protected void InvokePersistent(object value)
        {
            foreach (var p in persistent.ToArray())
            {
                if (!p.target) continue;
                var m = p.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .Where(k => k.Name == p.method).OrderByDescending(k => k.GetParameters().Length).First();
                Engine.Guard(() => m.Invoke(p.target, m.GetParameters().Length == 0 ? null : new[] { p.argument ?? value }));
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => runtime.Add(call);
        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction a in runtime.ToArray()) a();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => runtime.Add(call);
        public void Invoke(T0 value)
        {
            InvokePersistent(value);
            foreach (UnityAction<T0> a in runtime.ToArray()) a(value);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class PointerEventData
    {
        public int pointerId;
        public Vector2 position;
        public RaycastResult pointerCurrentRaycast, pointerPressRaycast;
    }
}

namespace UnityEngine.UI
{
    public class Text : UIBehaviour
    {
        public string text = "";
        public int fontSize = 14;
        public Color color = Color.white;
        public TextAnchor alignment;
    }

    public class Image : UIBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>
    /// Nothing in this stub invokes onClick or reads interactable, because it handles no pointer or
    /// submit events. Unity's Button invokes onClick on a click while it is interactable and
    /// active.
    /// </summary>
    public class Button : UIBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : UIBehaviour
    {
        public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>Setting it fires onValueChanged when the value changes.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : UIBehaviour
    {
        public string text = "";
    }

    public class ScrollRect : UIBehaviour
    {
        /// <summary>
        /// This is a plain field in this stub, so setting it moves no content. In Unity it is a
        /// property whose setter scrolls the content.
        /// </summary>
        public float horizontalNormalizedPosition;
    }
}
