// Stand-in for the game engine's player loop (UnityEngine): several clients ("worlds") run in one
// process, each with its own objects, level, input, screen and network state. World.current is the
// client being stepped; every static engine call acts on it. Also Time, Debug, Application, Screen
// and Cursor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class World
    {
        public static World current;
        public static readonly List<World> all = new List<World>();
        /// <summary>Level builders, registered by the host program; index = level number.</summary>
        public static readonly List<Action> levels = new List<Action>();
        internal static int suppress;

        public readonly int number;
        internal readonly List<GameObject> objects = new List<GameObject>();
        readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        internal readonly List<Invocation> invokes = new List<Invocation>();
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal int pendingLevel = -1;
        internal bool loading;
        public int loadedLevel { get; private set; }
        public bool quit { get; internal set; }
        public readonly Input.State input = new Input.State();
        public readonly Physics.State physics = new Physics.State();
        public readonly NetworkClient network;
        static readonly Color defaultAmbientLight = new Color(0.2f, 0.2f, 0.2f);
        public Color ambientLight = defaultAmbientLight;
        internal readonly List<string> frameLines = new List<string>();
        /// <summary>The text screen of the last finished frame, first line the camera.</summary>
        public List<string> screen { get; private set; } = new List<string>();
        internal Event currentEvent = new Event();
        internal CursorLockMode lockState;
        internal bool cursorVisible = true;

        internal class Invocation { public MonoBehaviour owner; public string method; public float time; }

        public World()
        {
            number = all.Count + 1;
            all.Add(this);
            network = new NetworkClient(this);
        }

        /// <summary>Forgets every client, room and the clock: a fresh process.</summary>
        public static void Reset()
        {
            all.Clear();
            current = null;
            Time.time = 0;
            Time.frameCount = 0;
            NetworkServer.rooms.Clear();
        }

        /// <summary>Makes this client current and loads its first level.</summary>
        public void Begin(int level = 0)
        {
            Run(() => LoadLevelNow(level, false));
        }

        /// <summary>Runs an action with this client current.</summary>
        public void Run(Action action)
        {
            World prev = current;
            current = this;
            try { action(); }
            finally { current = prev; }
        }

        /// <summary>Reads something with this client current.</summary>
        public T Run<T>(Func<T> read)
        {
            T result = default(T);
            Run(() => { result = read(); });
            return result;
        }

        public IEnumerable<GameObject> Objects => objects.Where(g => !g.destroyed);

        /// <summary>Steps every client one frame, then advances the shared clock.</summary>
        public static void StepAll()
        {
            foreach (World w in all.ToArray()) w.Step();
            Time.time += Time.deltaTime;
            Time.frameCount++;
        }

        public void Step()
        {
            if (quit) return;
            Run(() =>
            {
                frameLines.Clear();
                input.BeginFrame();
                currentEvent = input.MakeEvent();
                GUI.BeginFrame();
                network.Receive();
                RunStarts();
                // FixedUpdate and the physics step run exactly once per frame, whereas Unity runs
                // them zero or more times per frame depending on elapsed time.
                Broadcast("FixedUpdate");
                Physics.Step(this);
                Broadcast("Update");
                RunTimers();
                Broadcast("OnGUI");
                ProcessDestroys();
                if (pendingLevel >= 0)
                {
                    int level = pendingLevel;
                    pendingLevel = -1;
                    LoadLevelNow(level);
                }
                if (!quit) network.SendSerialization();
                var lines = new List<string> { CameraLine() };
                lines.AddRange(frameLines);
                screen = lines;
                input.EndFrame();
            });
        }

        /// <summary>This client's live objects that are active in the hierarchy, as a snapshot.</summary>
        internal GameObject[] ActiveObjects() => objects.Where(g => !g.destroyed && g.activeInHierarchy).ToArray();

        internal List<MonoBehaviour> Scripts() =>
            ActiveObjects()
                .SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray()).ToList();

        void RunStarts()
        {
            foreach (MonoBehaviour mb in Scripts())
                if (!mb.started && mb.awoken && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    Messages.Send(mb, "Start");
                }
        }

        void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Scripts())
                if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                    Messages.Send(mb, message);
        }

        /// <summary>Sends a message to every script on active objects, enabled or not (like SendMessage).</summary>
        public void SendToAll(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in Scripts())
                if (!mb.destroyed) Messages.Send(mb, message, args);
        }

        void RunTimers()
        {
            foreach (Invocation inv in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (inv.owner.destroyed) continue;
                var m = Messages.Find(inv.owner.GetType(), inv.method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
                else Messages.Send(inv.owner, inv.method);
            }
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.owner.destroyed) { coroutines.Remove(co); continue; }
                // A coroutine on an inactive object is skipped and resumes once the object is
                // active again, whereas Unity stops a behaviour's coroutines when its GameObject
                // is deactivated.
                if (co.lastFrame == Time.frameCount || Time.time < co.resumeAt || !co.owner.gameObject.activeInHierarchy) continue;
                if (!Advance(co)) coroutines.Remove(co);
            }
        }

        /// <summary>Runs a coroutine to its next yield; false once it has finished.</summary>
        internal bool Advance(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            World prev = current;
            current = this;
            try
            {
                if (!co.routine.MoveNext()) return false;
                // Only WaitForSeconds delays a coroutine. Any other yielded value, including a
                // nested coroutine or WaitForEndOfFrame, resumes it on the next frame, whereas
                // Unity waits for the nested coroutine to finish or for the frame's end.
                co.resumeAt = co.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
                return true;
            }
            catch (Exception ex) { Debug.LogException(ex); return false; }
            finally { current = prev; }
        }

        internal void QueueDestroy(Object obj, float time) => destroyQueue.Add((obj, time));

        void ProcessDestroys()
        {
            foreach (var d in destroyQueue.Where(d => d.time <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
        }

        internal void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g) DestroyObject(g);
            else if (obj is Component c) { if (!(c is Transform)) DestroyComponent(c); }
            else obj.destroyed = true;
        }

        void DestroyObject(GameObject g)
        {
            foreach (Transform child in g.transform.children.ToArray()) DestroyObject(child.gameObject);
            bool active = g.activeInHierarchy;
            foreach (Component c in g.components.ToArray())
                if (!(c is Transform)) DestroyComponent(c, active);
            g.destroyed = true;
            g.transform.destroyed = true;
            g.transform.parent?.children.Remove(g.transform);
            objects.Remove(g);
        }

        void DestroyComponent(Component c) => DestroyComponent(c, c.gameObject.activeInHierarchy);
        void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb && mb.awoken)
            {
                if (active && mb.enabled) Messages.Send(mb, "OnDisable");
                Messages.Send(mb, "OnDestroy");
            }
            c.OnEngineDestroy();
            c.destroyed = true;
            c.gameObject.components.Remove(c);
            invokes.RemoveAll(i => ReferenceEquals(i.owner, c));
            coroutines.RemoveAll(co => ReferenceEquals(co.owner, c));
        }

        internal void LoadLevelNow(int level, bool notify = true)
        {
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && g.transform.parent == null && !g.keepOnLoad) DestroyObject(g);
            destroyQueue.RemoveAll(d => d.obj.destroyed);
            int before = objects.Count;
            ambientLight = defaultAmbientLight;
            loading = true;
            try
            {
                if (level >= 0 && level < levels.Count) levels[level]();
                else Debug.LogError("Level " + level + " couldn't be loaded");
            }
            finally { loading = false; }
            foreach (GameObject g in objects.Skip(before).ToArray())
                if (g.transform.parent == null && g.activeInHierarchy) Activate(g);
            loadedLevel = level;
            if (notify) SendToAll("OnLevelWasLoaded", level);
            network.LevelLoaded();
        }

        internal static void Activate(GameObject g)
        {
            if (g.world == null || g.world.loading || suppress > 0 || g.destroyed) return;
            foreach (Component c in g.components.ToArray())
            {
                AwakeComponent(c);
                if (c is AudioSource a && a.playOnAwake && a.enabled && a.clip != null) a.Play();
            }
            foreach (Transform child in g.transform.children.ToArray())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        internal static void AwakeComponent(Component c)
        {
            GameObject g = c.gameObject;
            if (g.world == null || g.world.loading || suppress > 0 || !(c is MonoBehaviour mb) || c.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Messages.Send(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed) Messages.Send(mb, "OnEnable");
        }

        internal static void SendDisable(GameObject g)
        {
            if (g.world == null || suppress > 0) return;
            foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
                if (mb.awoken && mb.enabled) Messages.Send(mb, "OnDisable");
            foreach (Transform child in g.transform.children.ToArray())
                if (child.gameObject.activeSelf) SendDisable(child.gameObject);
        }

        string CameraLine()
        {
            var sb = new StringBuilder();
            Camera cam = Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);
            if (cam == null) sb.Append("camera none");
            else
            {
                Transform t = cam.transform;
                sb.Append($"camera {cam.name} at {t.position} facing {t.eulerAngles} fov {cam.fieldOfView:0.#}");
            }
            Color a = ambientLight;
            sb.Append($" ambient ({a.r:0.##}, {a.g:0.##}, {a.b:0.##})");
            if (cam != null)
                foreach (var e in cam.GetComponents<ImageEffect>())
                    if (e.enabled) sb.Append(" | ").Append(e.GetType().Name).Append(' ').Append(e.Describe());
            return sb.ToString();
        }

        /// <summary>Adds a line to this client's screen for the current frame.</summary>
        public void Show(string line) => frameLines.Add(line.Replace("\n", " "));

        /// <summary>The last frame's screen as text.</summary>
        public string ScreenText => string.Join("\n", screen);
    }

    /// <summary>Base of the camera image effects: they only hold their values.</summary>
    public abstract class ImageEffect : MonoBehaviour
    {
        internal abstract string Describe();
    }

    public static class Time
    {
        public static float time;
        /// <summary>
        /// The frame time is fixed and equals fixedDeltaTime, whereas Unity's deltaTime is measured
        /// from each real frame.
        /// </summary>
        public static float deltaTime = 0.02f;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount;
    }

    public static class Debug
    {
        public static TextWriter output = Console.Error;
        static string Prefix => "[client " + (World.current?.number ?? 0) + "] ";
        public static void Log(object message) => output.WriteLine(Prefix + message);
        public static void LogWarning(object message) => output.WriteLine(Prefix + "Warning: " + message);
        public static void LogError(object message) => output.WriteLine(Prefix + "Error: " + message);
        public static void LogException(Exception ex)
        {
            string where = (ex.StackTrace ?? string.Empty).Split('\n').FirstOrDefault()?.Trim();
            output.WriteLine(Prefix + "Exception: " + ex.GetType().Name + ": " + ex.Message + " " + where);
        }
        /// <summary>
        /// Draws nothing, unlike Unity, which draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Application
    {
        public static void LoadLevel(int index) => World.current.pendingLevel = index;
        public static int loadedLevel => World.current.loadedLevel;
        public static int levelCount => World.levels.Count;
        public static bool isLoadingLevel => World.current.pendingLevel >= 0;
        /// <summary>
        /// Quitting only stops this client from being stepped further and notifies its network.
        /// Other clients and the process keep running, and no OnApplicationQuit is sent, unlike
        /// Unity, where the application exits.
        /// </summary>
        public static void Quit()
        {
            World w = World.current;
            if (w.quit) return;
            w.network.Quit();
            w.quit = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1280 by 720, whereas Unity reports the actual window size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
        public static bool lockCursor
        {
            get => Cursor.lockState == CursorLockMode.Locked;
            set { Cursor.lockState = value ? CursorLockMode.Locked : CursorLockMode.None; Cursor.visible = !value; }
        }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get => World.current.lockState; set => World.current.lockState = value; }
        public static bool visible { get => World.current.cursorVisible; set => World.current.cursorVisible = value; }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get => World.current.ambientLight; set => World.current.ambientLight = value; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int index) => Application.LoadLevel(index);
    }
}
