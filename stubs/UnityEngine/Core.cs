// Stand-in for Unity's object model: Object, GameObject, Component, Transform, MonoBehaviour.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name;
        public virtual string name { get => _name; set => _name = value; }

        /// <summary>Like Unity, a destroyed object compares equal to null and tests false.</summary>
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = !a, bn = !b;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object o) { if (o) Engine.destroyQueue.Add(o); }
        public static void DontDestroyOnLoad(Object o) => Engine.Go(o).keep = true;
        public static Object Instantiate(Object original) => Engine.Clone(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, null);

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Engine.world.Where(g => g.activeInHierarchy)
                .SelectMany(g => type == typeof(GameObject) ? new Object[] { g } : g.comps.Where(type.IsInstanceOfType).ToArray<Object>()).ToArray();
            var typed = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, typed, found.Length);
            return typed;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool active = true, live, asset, keep;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.Created(this);
            foreach (var t in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Refresh(this);
        }

        internal Component Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            Engine.InitSerialized(c);
            return c;
        }

        public Component AddComponent(Type type)
        {
            var c = Attach((Component)Activator.CreateInstance(type));
            Engine.Refresh(this);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() =>
            Engine.Tree(this).Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>()).ToArray();

        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var g in Engine.Tree(this).Where(g => g.activeInHierarchy).ToArray())
                foreach (var c in g.comps.OfType<MonoBehaviour>().ToArray())
                    received |= Engine.Send(c, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.Log("BroadcastMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// Only a whole name matches here, while Unity's GameObject.Find also takes a path of names
        /// joined by '/'.
        /// </summary>
        public static GameObject Find(string name) => Engine.world.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws a
        /// UnityException.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.world.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, enabledNow, started;
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>Setting the parent keeps the world position and rotation.</summary>
        public Transform parent
        {
            get => parentT;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                parentT?.children.Remove(this);
                parentT = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
                Engine.Refresh(gameObject);
            }
        }

        public Vector3 position
        {
            // The parents' localScale is ignored here, while Unity scales a child's local position
            // by its parent's scale.
            get => parentT == null ? localPosition : parentT.position + parentT.rotation * localPosition;
            set => localPosition = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * (value - parentT.position);
        }

        public Quaternion rotation
        {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.name == part)) == null) return null;
            return t;
        }
        public Transform FindChild(string path) => Find(path);

        public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) => rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta, anchoredPosition, anchorMin, anchorMax, offsetMin;
    }
}
