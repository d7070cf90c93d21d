// Stand-in for the Unity engine's player loop, played by the host (example/ and tests/): builds scenes
// from code, wakes their objects, runs frames at a fixed 60 a second (Start, Update, coroutines,
// Invoke, 2D triggers, OnBecameInvisible, end of frame), takes input and prints the screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.Advertisements;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static TextWriter Out = Console.Out, Log = Console.Error;
        public static bool QuitRequested;
        public static readonly List<Exception> Errors = new List<Exception>();

        internal record Pending(MonoBehaviour owner, string method, float at);

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public object wait;
            public float at;
            public int frame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        internal static bool loading;
        internal static AsyncOperation pendingLoad;
        internal static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Object> doomed = new List<Object>();
        static List<Action> later = new List<Action>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static Button pressed;
        static int frame;

        /// <summary>A fresh engine: every object gone, time and input cleared, prefs and the games service's state read from their files.</summary>
        public static void Reset(string prefsFile, string gamesServiceFile)
        {
            foreach (var g in objects.ToList()) Kill(g);
            invokes.Clear(); routines.Clear(); doomed.Clear(); later.Clear(); touching.Clear(); Errors.Clear();
            Time.timeScale = 1;
            Time.time = Time.timeSinceLevelLoad = 0;
            AudioListener.volume = 1;
            Input.touch = null; Input.key = null;
            pendingLoad = null; pressed = null;
            QuitRequested = false;
            Advertisement.next = ShowResult.Finished;
            Social.Reset(gamesServiceFile);
            PlayerPrefs.Open(prefsFile);
        }

        public static void LoadScene(string name)
        {
            foreach (var g in objects.Where(g => g.transform.parent == null && !g.dontDestroy).ToList()) Kill(g);
            int first = objects.Count;
            loading = true;
            Scenes[name]();
            loading = false;
            Time.timeSinceLevelLoad = 0;
            foreach (var g in objects.Skip(first).ToList()) if (g.activeInHierarchy) Activated(g);
        }

        /// <summary>Takes a built object out of the scene as a template that only Instantiate copies.</summary>
        public static void MakePrefab(GameObject g)
        {
            foreach (var t in g.Tree()) { objects.Remove(t); t.inScene = false; }
        }

        public static void Frame()
        {
            frame++;
            // Every frame lasts exactly 1/60 s times timeScale, unlike Unity, where deltaTime is
            // the measured frame time; with timeScale 0 the clocks stop.
            Time.deltaTime = Time.timeScale / 60f;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            var calls = later;
            later = new List<Action>();
            foreach (var call in calls) Guard(call);
            var live = objects.SelectMany(g => g.components.OfType<Behaviour>()).ToList();
            foreach (var b in live.Where(b => Runs(b) && !b.started)) { b.started = true; Call(b, "Start"); }
            if (pressed != null) Guard(pressed.onClick.Invoke);
            foreach (var b in live.Where(b => Runs(b) && b.started)) Call(b, "Update");
            Step(r => !(r.wait is WaitForEndOfFrame));
            foreach (var i in invokes.Where(i => i.at <= Time.time).ToList())
                if (invokes.Remove(i) && Runs(i.owner)) Call(i.owner, i.method);
            // Triggers fire here, after Update, coroutines and invokes, unlike Unity, which
            // reports them in the physics step before Update.
            Triggers();
            Visibility();
            Step(r => r.wait is WaitForEndOfFrame);
            foreach (var o in doomed.ToList())
            {
                if (o is GameObject g) Kill(g);
                else if (o is Component c) { c.gameObject.components.Remove(c); c.destroyed = true; }
            }
            doomed.Clear();
            if (pendingLoad != null && pendingLoad.allowSceneActivation)
            {
                var op = pendingLoad;
                pendingLoad = null;
                LoadScene(op.scene);
                op.isDone = true;
            }
            Input.touch = null; Input.key = null; Input.overUI = false; pressed = null;
        }

        /// <summary>Runs the frames of the given seconds of real (unscaled) time.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 60) && !QuitRequested; i++) Frame();
        }

        public static void Tap(bool right) =>
            Input.touch = new Touch { phase = TouchPhase.Began, position = new Vector2(Screen.width * (right ? .75f : .25f), Screen.height / 2f) };

        public static void Back() => Input.key = KeyCode.Escape;

        /// <summary>A finger on the named button: over the UI, and a click where the button takes it.</summary>
        public static void Press(string name)
        {
            var button = objects.Where(g => g.name == name && g.activeInHierarchy).Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null);
            if (button == null) { Out.WriteLine("no button " + name + " on screen"); return; }
            Input.touch = new Touch { phase = TouchPhase.Began };
            Input.overUI = true;
            if (button.enabled && button.interactable) pressed = button;
            else Out.WriteLine(name + " is disabled");
        }

        public static GameObject Find(string name) => objects.FirstOrDefault(g => g.name == name);

        /// <summary>The active objects: texts, sprites and materials, sprite positions, buttons, animators.</summary>
        public static string Dump()
        {
            var text = new StringBuilder();
            foreach (var g in objects.Where(g => g.transform.parent == null && g.activeSelf).ToList()) Describe(g, "", text);
            return text.ToString();
        }

        static void Describe(GameObject g, string path, StringBuilder text)
        {
            path += g.name;
            var parts = new List<string>();
            foreach (var c in g.components)
                switch (c)
                {
                    case Text t: parts.Add("text \"" + t.text?.Replace("\n", "\\n") + "\""); break;
                    case TextMesh t: parts.Add("text \"" + t.text?.Replace("\n", "\\n") + "\""); break;
                    case SpriteRenderer s when s.enabled: parts.Add("sprite " + s.sprite?.name + Paint(s.material) + " at " + s.transform.position); break;
                    case Image i: parts.Add(("image " + i.sprite?.name).TrimEnd() + Paint(i.material)); break;
                    case Button b: parts.Add(b.interactable ? "button" : "button disabled"); break;
                    case Animator a when a.lastTrigger != null: parts.Add("animator " + a.lastTrigger); break;
                    case Camera cam: parts.Add("camera size " + cam.orthographicSize.ToString("0.00", CultureInfo.InvariantCulture) + " at " + cam.transform.position); break;
                    case Slider s: parts.Add("slider " + s.value.ToString("0.00", CultureInfo.InvariantCulture)); break;
                    case MeshRenderer m: parts.Add("layer " + m.sortingLayerName + " order " + m.sortingOrder); break;
                }
            if (parts.Count > 0) text.AppendLine(path + ": " + string.Join(", ", parts));
            foreach (var child in g.transform.children.Where(c => c.gameObject.activeSelf)) Describe(child.gameObject, path + "/", text);
        }

        static string Paint(Material m) => m == null ? "" : " (" + m.name + ")";

        internal static void Register(GameObject g)
        {
            objects.Add(g);
            g.inScene = true;
        }

        internal static void Later(Action action) => later.Add(action);
        internal static void Destroy(Object o) => doomed.Add(o);

        /// <summary>
        /// No OnDisable or OnDestroy is sent here, unlike Unity, which calls both on the components
        /// of a destroyed object.
        /// </summary>
        static void Kill(GameObject g)
        {
            g.transform.parent?.children.Remove(g.transform);
            foreach (var t in g.Tree().ToList())
            {
                t.destroyed = true;
                t.components.ForEach(c => c.destroyed = true);
                objects.Remove(t);
                t.inScene = false;
            }
        }

        internal static void Activated(GameObject g)
        {
            if (!g.inScene || loading) return;
            foreach (var b in g.components.OfType<Behaviour>().ToList()) Wake(b);
        }

        internal static void Wake(Behaviour b)
        {
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled) Call(b, "OnEnable");
        }

        internal static void Deactivated(GameObject g)
        {
            routines.RemoveAll(r => g.components.Contains(r.owner));
            invokes.RemoveAll(i => g.components.Contains(i.owner));
        }

        internal static Object Instantiate(Object original, Vector3 position)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = Copy(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (var c in map.Values.OfType<Component>()) Remap(c, map);
            copy.transform.position = position;
            foreach (var g in copy.Tree().ToList()) Register(g);
            foreach (var g in copy.Tree().ToList()) if (g.activeInHierarchy) Activated(g);
            return map[original];
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var g = (GameObject)source.Shallow();
            map[source] = g;
            g.components = source.components.Select(c =>
            {
                var k = (Component)c.Shallow();
                k.gameObject = g;
                k.Cloned();
                return (Component)(map[c] = k);
            }).ToList();
            g.transform = g.GetComponent<Transform>();
            g.transform.parent = parent;
            parent?.children.Add(g.transform);
            g.dontDestroy = false;
            foreach (var child in source.transform.children) Copy(child.gameObject, g.transform, map);
            return g;
        }

        /// <summary>Points references to objects inside the copied tree at their copies.</summary>
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetValue(c) is Object o && map.TryGetValue(o, out var copy)) f.SetValue(c, copy);
        }

        static bool Runs(Behaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;

        /// <summary>Calls a message method by name, as the engine does; an IEnumerator result runs as a coroutine.</summary>
        internal static void Call(Behaviour b, string method, object argument = null)
        {
            var key = (b.GetType(), method);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == method && x.DeclaringType != typeof(object));
            if (m == null) return;
            try
            {
                var result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { argument });
                if (result is IEnumerator steps && b is MonoBehaviour owner) StartRoutine(owner, steps);
            }
            catch (TargetInvocationException e) { Fail(e.InnerException); }
        }

        static void Guard(Action action)
        {
            try { action(); } catch (Exception e) { Fail(e); }
        }

        static void Fail(Exception e)
        {
            Errors.Add(e);
            Log.WriteLine(e);
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator steps)
        {
            var r = new Routine { owner = owner, steps = steps };
            routines.Add(r);
            Advance(r);
        }

        static void Advance(Routine r)
        {
            r.frame = frame;
            bool more = false;
            Guard(() => more = r.steps.MoveNext());
            if (!more) { routines.Remove(r); return; }
            r.wait = r.steps.Current;
            if (r.wait is WaitForSeconds w) r.at = Time.time + w.seconds;
        }

        static void Step(Func<Routine, bool> which)
        {
            foreach (var r in routines.Where(which).ToList())
            {
                if (!routines.Contains(r)) continue;
                if (!(r.owner && r.owner.gameObject.activeInHierarchy)) { routines.Remove(r); continue; }
                bool ready = r.wait switch
                {
                    WaitForSeconds _ => r.at <= Time.time,
                    AsyncOperation op => op.isDone,
                    WaitForEndOfFrame _ => true,
                    _ => r.frame < frame,
                };
                if (ready) Advance(r);
            }
        }

        /// <summary>OnTriggerEnter2D on both sides when two boxes, one a trigger, start to overlap.</summary>
        static void Triggers()
        {
            var boxes = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<BoxCollider2D>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    var (a, b) = (boxes[i], boxes[j]);
                    Vector2 pa = a.transform.position, pb = b.transform.position;
                    // Only the positions and box sizes count, ignoring collider offset and scale.
                    // Two 0.6 boxes 0.5 apart overlap, since 1.0 < 1.2. Unlike Unity, no
                    // Rigidbody2D is needed for the pair to trigger.
                    bool overlap = Math.Abs(pa.x - pb.x) * 2 < a.size.x + b.size.x && Math.Abs(pa.y - pb.y) * 2 < a.size.y + b.size.y;
                    if (!(a.isTrigger || b.isTrigger) || !overlap) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    Send(a.gameObject, "OnTriggerEnter2D", b);
                    Send(b.gameObject, "OnTriggerEnter2D", a);
                }
            touching = now;
        }

        /// <summary>OnBecameInvisible when a renderer seen by the main orthographic camera leaves its view.</summary>
        static void Visibility()
        {
            var cam = Camera.main;
            if (cam == null) return;
            Vector3 c = cam.transform.position;
            float h = cam.orthographicSize, w = h * cam.aspect;
            foreach (var r in objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Renderer>()).ToList())
            {
                Vector3 p = r.transform.position;
                // Only the main camera is checked, using the renderer's position with a 0.5-unit
                // margin. Unity instead tests renderer bounds against every camera.
                bool seen = r.enabled && Math.Abs(p.x - c.x) <= w + .5f && Math.Abs(p.y - c.y) <= h + .5f;
                if (r.seen && !seen) Send(r.gameObject, "OnBecameInvisible", null);
                r.seen = seen;
            }
        }

        static void Send(GameObject g, string method, object argument)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) if (Runs(b)) Call(b, method, argument);
        }
    }
}
