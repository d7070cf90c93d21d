// Stand-in for the Unity engine (namespace UnityEngine): the objects, components, maths, time, input,
// prefs, audio and rendering state that the game's scripts call. Engine.cs runs the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class HideInInspectorAttribute : Attribute { }

    public class Object
    {
        internal bool destroyed;
        string _name;
        public virtual string name { get => _name; set => _name = value; }

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) && Alive(b) ? ReferenceEquals(a, b) : Alive(a) == Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => this == other as Object;
        public override int GetHashCode() => base.GetHashCode();
        internal Object Shallow() => (Object)MemberwiseClone();

        /// <summary>
        /// Rotation is ignored here, unlike Unity, which gives the copy that rotation.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Instantiate(original, position);
        public static void Destroy(Object obj) => Engine.Destroy(obj);
        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).dontDestroy = true;
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool dontDestroy, inScene;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; internal set; }
        public GameObject gameObject => this;

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Engine.Register(this);
            transform = (Transform)Attach(types.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform));
            foreach (var t in types.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = Attach(type);
            if (c is Behaviour b && inScene && !Engine.loading && activeInHierarchy) Engine.Wake(b);
            return c;
        }

        Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            var before = Tree().Where(g => g.activeInHierarchy).ToList();
            activeSelf = value;
            foreach (var g in Tree().ToList())
            {
                bool was = before.Contains(g), now = g.activeInHierarchy;
                if (now && !was) Engine.Activated(g);
                else if (was && !now) Engine.Deactivated(g);
            }
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (var g in Tree().ToList()) g.SetActive(state);
        }

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Tree().SelectMany(g => g.components.OfType<T>()).ToArray();

        public void SendMessage(string methodName)
        {
            foreach (var b in components.OfType<Behaviour>().ToList()) Engine.Call(b, methodName);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        internal virtual void Cloned() { }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        internal bool awoken, started;

        public bool enabled
        {
            get => _enabled;
            // Turning on calls OnEnable, but turning off calls nothing, unlike Unity, which calls
            // OnDisable.
            set
            {
                bool turnedOn = value && !_enabled;
                _enabled = value;
                if (turnedOn && awoken && gameObject.activeInHierarchy) Engine.Call(this, "OnEnable");
            }
        }

        internal override void Cloned() => awoken = started = false;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
        public void StopAllCoroutines() => Engine.routines.RemoveAll(r => ReferenceEquals(r.owner, this));
        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Pending(this, methodName, Time.time + time));
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this));
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName);
    }

    public class Transform : Component
    {
        Vector3 local;
        internal Transform parent;
        internal List<Transform> children = new List<Transform>();

        /// <summary>
        /// World position is the parent's position plus the local offset; parent rotation and
        /// scale, which Unity applies, have no effect here.
        /// </summary>
        public Vector3 position
        {
            get => parent == null ? local : parent.position + local;
            set => local = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform newParent)
        {
            var world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        public Transform GetChild(int index) => children[index];
        public Transform FindChild(string childName) => children.FirstOrDefault(c => c.name == childName);
        internal override void Cloned() => children = new List<Transform>();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta, anchoredPosition;
        /// <summary>
        /// Only width is set, from sizeDelta.x; height stays 0 and anchors are ignored, unlike
        /// Unity's rect.
        /// </summary>
        public Rect rect => new Rect { width = sizeDelta.x };
    }

    public struct Rect { public float width; }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => (Vector2)Vector3.Lerp(a, b, t);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        /// <summary>
        /// Prints only x and y, with one decimal, while Unity's Vector3 text also shows z.
        /// </summary>
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0})", x, y);
    }

    /// <summary>
    /// identity is a default struct with no components here, unlike Unity's (0, 0, 0, 1).
    /// </summary>
    public struct Quaternion { public static Quaternion identity => default; }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color blue => new Color(0, 0, 1, 1);
    }

    public static class Mathf
    {
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Ceil(float f) => MathF.Ceiling(f);
        public static float Floor(float f) => MathF.Floor(f);
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static int seed { set => rng = new System.Random(value); }
        public static int Range(int min, int max) => rng.Next(min, max);
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 1280 by 720, so Camera.aspect is always 1280/720, about 1.78.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
        public static int sleepTimeout;
    }

    public static class Application
    {
        public static bool isShowingSplashScreen => false;
        public static AsyncOperation LoadLevelAsync(string name) => Engine.pendingLoad = new AsyncOperation { scene = name };
        public static void Quit() => Engine.QuitRequested = true;
    }

    public class AsyncOperation
    {
        internal string scene;
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForEndOfFrame { }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log.WriteLine(message);
        public static void LogWarning(object message) => Engine.Log.WriteLine("warning: " + message);
        public static void LogError(object message) => Engine.Log.WriteLine("error: " + message);
    }

    /// <summary>Keeps its values in a file, written on every change, so progress survives a restart.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string path;

        internal static void Open(string file)
        {
            path = file;
            values = new Dictionary<string, string>();
            if (File.Exists(file))
                foreach (var pair in File.ReadAllLines(file).Select(l => l.Split('\t', 2)).Where(p => p.Length == 2))
                    values[pair[0]] = pair[1];
        }

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key) => values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : 0;
        public static float GetFloat(string key) => values.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : 0;
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));

        static void Set(string key, string value)
        {
            values[key] = value;
            File.WriteAllLines(path, values.Select(v => v.Key + "\t" + v.Value));
        }
    }

    public static class AudioListener { public static float volume = 1; }

    public class AudioSource : Behaviour
    {
        bool paused;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            paused = false;
            // Only writes a "sound:" line, and only while AudioListener.volume is above zero;
            // Unity plays the clip at any volume.
            if (AudioListener.volume > 0) Engine.Out.WriteLine("sound: " + name);
        }

        public void Stop() => isPlaying = paused = false;
        public void Pause() { paused = isPlaying; isPlaying = false; }
        public void UnPause() { isPlaying |= paused; paused = false; }
    }

    public class Animator : Behaviour
    {
        internal Dictionary<string, bool> bools = new Dictionary<string, bool>();
        internal List<string> triggers = new List<string>();
        internal string lastTrigger => triggers.LastOrDefault();
        public void SetTrigger(string trigger) => triggers.Add(trigger);
        public void SetBool(string parameter, bool value) => bools[parameter] = value;

        internal override void Cloned()
        {
            base.Cloned();
            bools = new Dictionary<string, bool>(bools);
            triggers = new List<string>(triggers);
        }
    }

    public class Animation : Behaviour
    {
        internal int plays;
        public void Play() => plays++;
    }

    public class Material : Object { }
    public class Sprite : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public int sortingOrder;
        public string sortingLayerName;
        internal bool seen;
    }

    public class SpriteRenderer : Renderer { public Sprite sprite; }
    public class MeshRenderer : Renderer { }
    public class TextMesh : Component { public string text; }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// Takes the first active object tagged MainCamera that has a Camera, without checking that
        /// the Camera is enabled as Unity does.
        /// </summary>
        public static Camera main => Engine.objects
            .Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class Collider2D : Behaviour { public bool isTrigger; }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public static class Gizmos
    {
        public static Color color;
        /// <summary>
        /// Draws nothing; in Unity it draws a sphere in the editor's scene view.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { Escape }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        internal static Touch? touch;
        internal static KeyCode? key;
        internal static bool overUI;
        public static int touchCount => touch == null ? 0 : 1;
        /// <summary>
        /// The index is ignored and the single stored touch is returned; with no touch, touch.Value
        /// throws InvalidOperationException.
        /// </summary>
        public static Touch GetTouch(int index) => touch.Value;
        public static bool GetKeyDown(KeyCode k) => key == k;
        /// <summary>
        /// Answers exactly as GetKeyDown does, unlike Unity, where GetKey stays true while the key
        /// is held and GetKeyDown only on the first frame.
        /// </summary>
        public static bool GetKey(KeyCode k) => key == k;
    }
}
