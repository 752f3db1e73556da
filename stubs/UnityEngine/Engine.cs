// Stand-in for the Unity engine's player loop and editor-made data: the host part (a console program or a test)
// registers scenes and assets, builds prefabs, then drives frames and pointer input through this class.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        internal const float FixedStep = 0.02f;
        internal static readonly List<GameObject> world = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly HashSet<(SphereCollider, SphereCollider)> contacts = new HashSet<(SphereCollider, SphereCollider)>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        static List<GameObject> deferred;
        static int assetDepth;
        internal static int loadedLevel = -1, pendingLevel = -1;
        internal static Vector3 pointer;
        static readonly List<GameObject> pressed = new List<GameObject>();

        /// <summary>Each plain output line (log, audio, browser, services), after it is written.</summary>
        public static event Action<string> Printed;
        public static bool QuitRequested { get; internal set; }

        public static void Print(string line)
        {
            Console.WriteLine(line);
            Printed?.Invoke(line);
        }

        /// <summary>Runs work on the main thread at the start of the next frame (network messages, sign-in answers).</summary>
        public static void Post(Action work) => posted.Enqueue(work);

        public static void RegisterScene(string name, Action build) => scenes.Add((name, build));
        public static void AddResource(string path, Object asset) => resources[path] = asset;
        internal static string SceneName(int index) => index >= 0 && index < scenes.Count ? scenes[index].name : null;
        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);

        /// <summary>Objects made inside build are prefab assets: never live, only their clones are.</summary>
        public static T Asset<T>(Func<T> build)
        {
            assetDepth++;
            try { return build(); } finally { assetDepth--; }
        }

        /// <summary>Destroys everything and forgets scenes and assets, for a host that starts over.</summary>
        public static void Reset()
        {
            foreach (var g in world.ToArray()) Kill(g);
            destroyQueue.Clear();
            posted.Clear();
            scenes.Clear();
            resources.Clear();
            contacts.Clear();
            pressed.Clear();
            loadedLevel = pendingLevel = -1;
            QuitRequested = false;
        }

        internal static GameObject Go(Object o) => o is Component c ? c.gameObject : (GameObject)o;
        internal static IEnumerable<GameObject> Tree(GameObject g) =>
            new[] { g }.Concat(g.transform.children.ToArray().SelectMany(t => Tree(t.gameObject)));

        internal static void Created(GameObject g)
        {
            if (assetDepth > 0) g.asset = true;
            else if (deferred != null) deferred.Add(g);
            else { g.live = true; world.Add(g); }
        }

        /// <summary>Objects made during build come alive together afterwards, as a loaded scene does.</summary>
        static void Batch(Action build)
        {
            if (deferred != null || assetDepth > 0) { build(); return; }
            var made = deferred = new List<GameObject>();
            try { build(); } finally { deferred = null; }
            foreach (var g in made) { g.live = true; world.Add(g); }
            foreach (var g in made) Refresh(g);
        }

        /// <summary>Sends Awake and OnEnable to what is live and active, OnDisable to what stopped being active.</summary>
        internal static void Refresh(GameObject g)
        {
            if (!g.live || g.destroyed) return;
            bool on = g.activeInHierarchy;
            foreach (var b in g.comps.OfType<MonoBehaviour>().ToArray())
            {
                if (b.destroyed) continue;
                if (on && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
                if (on != b.enabledNow && g.activeInHierarchy == on) { b.enabledNow = on; Call(b, on ? "OnEnable" : "OnDisable"); }
            }
            foreach (var t in g.transform.children.ToArray()) Refresh(t.gameObject);
        }

        static MethodInfo[] Methods(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(Component); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !list.Any(k => k.GetBaseDefinition() == m)));
            return methods[(type, name)] = list.ToArray();
        }

        /// <summary>Runs the work; an exception is logged and play goes on, as in Unity.</summary>
        public static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Print("Exception: " + (e is TargetInvocationException t ? t.InnerException : e)); }
        }

        static void Call(MonoBehaviour b, string name) => Send(b, name, null, false);

        /// <summary>Calls the named method on the component, with the value where it takes one argument.</summary>
        internal static bool Send(Component c, string name, object value, bool hasValue = true)
        {
            var all = Methods(c.GetType(), name);
            var m = all.FirstOrDefault(k => hasValue && k.GetParameters().Length == 1 &&
                        (value == null ? !k.GetParameters()[0].ParameterType.IsValueType : k.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                    ?? all.FirstOrDefault(k => k.GetParameters().Length == 0);
            if (m == null) return false;
            Guard(() => m.Invoke(c, m.GetParameters().Length == 1 ? new[] { value } : null));
            return true;
        }

        /// <summary>A message to every live, active MonoBehaviour that has the method (the network callbacks).</summary>
        public static void SendToAll(string name, object value = null)
        {
            foreach (var b in Behaviours().ToArray()) Send(b, name, value, value != null);
        }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            world.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<MonoBehaviour>().ToArray()).Where(b => b.enabledNow && !b.destroyed);

        static bool Serialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)));

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != typeof(Component) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(Serialized))
                    yield return f;
        }

        /// <summary>Like Unity's serializer, gives serialized events and arrays an empty value instead of null.</summary>
        internal static void InitSerialized(Component c)
        {
            foreach (var f in Fields(c.GetType()).Where(f => f.GetValue(c) == null))
            {
                if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
                else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
            }
        }

        /// <summary>Copies a hierarchy: serialized fields, references into it pointing at the copy, persistent listeners.</summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = null;
            Batch(() =>
            {
                root = Copy(Go(original), null, map);
                foreach (var pair in map.Where(p => p.Key is Component).ToArray())
                    foreach (var f in Fields(pair.Key.GetType()))
                        f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                if (position != null) root.transform.localPosition = position.Value;
                if (rotation != null) root.transform.localRotation = rotation.Value;
                root.name = Go(original).name + "(Clone)";
            });
            return original is Component c ? map[c] : root;
        }

        static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes)
                { tag = src.tag, active = src.active };
            map[src] = dst;
            map[src.transform] = dst.transform;
            if (parent != null) { dst.transform.parentT = parent; parent.children.Add(dst.transform); }
            foreach (var c in src.comps.Where(c => !(c is Transform)))
                map[c] = dst.Attach((Component)Activator.CreateInstance(c.GetType()));
            foreach (var t in src.transform.children) Copy(t.gameObject, dst.transform, map);
            return dst;
        }

        internal static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
                case Events.UnityEventBase e: return e.CloneFor(map);
                case Array a when !a.GetType().GetElementType().IsValueType:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Remap(a.GetValue(i), map), i);
                    return arr;
                case Array a: return a.Clone();
                // A serialized List or other plain serializable class is handed on as the same
                // object, shared by original and copy, and the references it holds are not
                // remapped, whereas Unity's Instantiate gives the copy its own.
                default: return value;
            }
        }

        /// <summary>One frame: posted work, Start, FixedUpdate with a physics step, Update, destroys, then a pending level load.
        /// A loaded scene starts before the posted work, as network messages reach it in Unity only from an Update.</summary>
        public static void Frame()
        {
            Starts();
            while (pendingLevel < 0 && posted.TryDequeue(out var work)) Guard(work);
            Starts();
            // Exactly one FixedUpdate and one physics step, each of FixedStep seconds, run per
            // frame, where Unity runs as many as the elapsed time calls for, possibly none.
            foreach (var b in Behaviours().Where(b => b.started).ToArray()) if (b.enabledNow) Call(b, "FixedUpdate");
            Physics();
            foreach (var b in Behaviours().Where(b => b.started).ToArray()) if (b.enabledNow) Call(b, "Update");
            while (destroyQueue.Count > 0)
            {
                var o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                Kill(o);
            }
            if (pendingLevel >= 0) Load();
        }

        static void Starts()
        {
            for (var todo = Behaviours().Where(b => !b.started).ToList(); todo.Count > 0; todo = Behaviours().Where(b => !b.started).ToList())
                foreach (var b in todo) { b.started = true; Call(b, "Start"); }
        }

        static void Kill(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (var t in g.transform.children.ToArray()) Kill(t.gameObject);
                foreach (var c in g.comps.ToArray()) Kill(c);
                g.transform.parentT?.children.Remove(g.transform);
                world.Remove(g);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour b && b.enabledNow) { b.enabledNow = false; Call(b, "OnDisable"); }
                if (c is MonoBehaviour a && a.awoken) Call(a, "OnDestroy");
                c.go.comps.Remove(c);
            }
            o.destroyed = true;
        }

        static void Load()
        {
            int index = pendingLevel;
            pendingLevel = -1;
            foreach (var g in world.Where(g => g.transform.parent == null && !g.keep).ToArray()) Kill(g);
            loadedLevel = index;
            Batch(scenes[index].build);
            SendToAll("OnLevelWasLoaded", index);
        }

        static void Physics()
        {
            foreach (var rb in world.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<Rigidbody>()).ToArray())
            {
                rb.velocity = rb.velocity + rb.force * (FixedStep / rb.mass);
                if (rb.useGravity) rb.velocity.y -= 9.81f * FixedStep;
                rb.velocity = rb.velocity * Math.Max(0, 1 - rb.drag * FixedStep);
                rb.force = Vector3.zero;
                rb.transform.position = rb.transform.position + rb.velocity * FixedStep;
            }
            var cols = world.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<SphereCollider>()).ToArray();
            contacts.RemoveWhere(p => p.Item1.destroyed || p.Item2.destroyed);
            for (int i = 0; i < cols.Length; i++)
                for (int j = i + 1; j < cols.Length; j++)
                {
                    SphereCollider a = cols[i], b = cols[j];
                    bool touch = (a.WorldCenter - b.WorldCenter).magnitude <= a.radius + b.radius
                        && (a.GetComponent<Rigidbody>() != null || b.GetComponent<Rigidbody>() != null);
                    if (!touch) { contacts.Remove((a, b)); continue; }
                    if (!contacts.Add((a, b))) continue;
                    foreach (var c in a.gameObject.comps.OfType<MonoBehaviour>().ToArray()) Send(c, "OnCollisionEnter", new Collision(b.gameObject));
                    foreach (var c in b.gameObject.comps.OfType<MonoBehaviour>().ToArray()) Send(c, "OnCollisionEnter", new Collision(a.gameObject));
                }
        }

        static T Handler<T>(GameObject target) where T : class
        {
            for (var t = target.transform; t != null; t = t.parent)
            {
                var h = t.gameObject.comps.OfType<T>().FirstOrDefault(c => ((MonoBehaviour)(object)c).enabledNow);
                if (h != null) return h;
            }
            return null;
        }

        /// <summary>The pointer is on the object it pressed.</summary>
        static PointerEventData Event(GameObject target) => new PointerEventData
        {
            pointerId = pressed.IndexOf(target), position = pointer,
            pointerCurrentRaycast = new RaycastResult { gameObject = target }, pointerPressRaycast = new RaycastResult { gameObject = target }
        };

        /// <summary>A click on the object: a Button runs onClick while interactable, a Toggle flips.</summary>
        public static void Click(GameObject target)
        {
            if (!target.activeInHierarchy) return;
            var button = target.GetComponent<Button>();
            if (button != null && button.interactable) button.onClick.Invoke();
            var toggle = target.GetComponent<Toggle>();
            // The toggle flips even when it is not interactable, unlike Unity's Toggle, which
            // ignores clicks then.
            if (toggle != null) toggle.isOn = !toggle.isOn;
        }

        /// <summary>A pointer goes down on the object, at its position; Input.mousePosition follows it.</summary>
        public static void PointerDown(GameObject target)
        {
            pointer = target.transform.position;
            pressed.Add(target);
            Handler<IPointerDownHandler>(target)?.OnPointerDown(Event(target));
        }

        /// <summary>The last pointer moves; while it is held, the pressed object's drag handler follows.</summary>
        public static void PointerMove(float dx, float dy)
        {
            pointer = pointer + new Vector3(dx, dy, 0);
            if (pressed.Count > 0) Handler<IDragHandler>(pressed.Last())?.OnDrag(Event(pressed.Last()));
        }

        public static void PointerUp(GameObject target)
        {
            var data = Event(target);
            pressed.Remove(target);
            // No IPointerClickHandler is called on release, though Unity's input module sends
            // OnPointerClick when a pointer comes up on the object it pressed; clicks come only
            // through Click.
            Handler<IPointerUpHandler>(target)?.OnPointerUp(data);
            Handler<IPointerExitHandler>(target)?.OnPointerExit(data);
        }

        /// <summary>The plain text renderer: each active Text and TextMesh as "object: text".</summary>
        public static IEnumerable<string> Texts() =>
            world.Where(g => g.activeInHierarchy).SelectMany(g => g.comps)
                .Select(c => (c.name, text: c is Text t ? t.text : c is TextMesh m ? m.text : null))
                .Where(p => !string.IsNullOrEmpty(p.text)).Select(p => p.name + ": " + p.text);
    }
}
