// Stand-in for the rest of the Unity API the scripts call: application, resources, input, sign-in, camera,
// physics bodies, rendering and audio components. Output devices and services write one plain line each.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>The folder in the setting GAME_DATA_DIR, else ./savedata; created when missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Environment.CurrentDirectory, "savedata");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static int loadedLevel => Engine.loadedLevel;
        public static string loadedLevelName => Engine.SceneName(Engine.loadedLevel);
        public static int targetFrameRate { get; set; }
        /// <summary>The level loads at the end of the frame.</summary>
        public static void LoadLevel(int index) => Engine.pendingLevel = index;
        public static void LoadLevel(string name) => LoadLevel(Engine.SceneIndex(name));
        public static void OpenURL(string url) => Engine.Print("open url: " + url);
        public static void Quit()
        {
            Engine.Print("quit");
            Engine.QuitRequested = true;
        }
    }

    public static class Resources
    {
        /// <summary>What the host registered under the path, else a blank placeholder named after it.</summary>
        public static T Load<T>(string path) where T : Object, new() =>
            Engine.resources.TryGetValue(path, out var o) && o is T t ? t : Engine.Asset(() => new T { name = path });
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message?.ToString() ?? "Null");
    }

    public static class Time
    {
        /// <summary>Each frame is one fixed step of 0.02 s.</summary>
        public static float deltaTime => Engine.FixedStep;
    }

    public struct Touch
    {
        public Vector2 position;
    }

    /// <summary>The pointer is the mouse; there are no touches.</summary>
    public static class Input
    {
        public static Vector3 mousePosition => Engine.pointer;
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => new Touch { position = Engine.pointer };
    }

    public class LocalUser
    {
        public string userName { get; private set; }

        /// <summary>Signs in as the user the setting GAME_SIGNIN_USER names; fails when none is set.</summary>
        public void Authenticate(Action<bool> callback)
        {
            userName = Environment.GetEnvironmentVariable("GAME_SIGNIN_USER");
            bool ok = !string.IsNullOrEmpty(userName);
            Engine.Post(() => callback(ok));
        }
    }

    public static class Social
    {
        public static LocalUser localUser { get; } = new LocalUser();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName, int order = 0) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type, Type type2 = null) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public enum TextAnchor { MiddleLeft }
    public enum FilterMode { Bilinear, Point }

    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class Texture : Object { public FilterMode filterMode = FilterMode.Bilinear; }

    public class Material : Object
    {
        public Texture mainTexture;
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        Material own;
        /// <summary>Each renderer has its own material, as Renderer.material gives in Unity.</summary>
        public Material material { get => own ?? (own = new Material()); set => own = value; }
    }

    public class Animator : Component
    {
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out int v) ? v : 0;
    }

    /// <summary>The renderer stand-in draws no particles.</summary>
    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Camera : Component
    {
        public float fieldOfView = 60;
        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main => Engine.world.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1, drag = 0;
        public bool useGravity = true;
        internal Vector3 force;
        /// <summary>A force over the next fixed step.</summary>
        public void AddForce(Vector3 f) => force = force + f;
        public void MovePosition(Vector3 position) => transform.position = position;
    }

    public class SphereCollider : Component
    {
        public float radius = 0.5f;
        public Vector3 center;
        internal Vector3 WorldCenter => transform.position + transform.rotation * center;
    }

    public class Collision
    {
        public GameObject gameObject { get; }
        internal Collision(GameObject other) { gameObject = other; }
    }

    /// <summary>The speaker: each sound that starts playing writes one line.</summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public void PlayOneShot(AudioClip c) => Engine.Print("audio: " + c.name);
        public void Play() => Engine.Print("audio: " + clip.name + (loop ? " (loop)" : ""));
        public void Stop() { }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string name, IDictionary<string, object> data) =>
            Engine.Print("analytics: " + name + " " + string.Join(", ", data.Select(p => p.Key + "=" + p.Value)));
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool IsReady() => true;
        public static void Show() => Engine.Print("ad: video shown");
    }
}
