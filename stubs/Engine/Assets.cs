// Stand-in for the game engine's assets and render/sound components (UnityEngine): textures and
// clips loaded from the blank placeholder files under Resources/, prefabs registered by the host,
// materials, renderers, cameras, lights, audio sources and legacy animation. Nothing is drawn or
// heard: playing a sound adds a line to the client's screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            // Any name yields a cached shader here, whereas Unity's Shader.Find returns null for a
            // name it does not know.
            if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader) { this.shader = shader; name = shader == null ? "Material" : shader.name; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out var c) ? c : Color.white;
        public void SetColor(string propertyName, Color c) => colors[propertyName] = c;
        public float GetFloat(string propertyName) => floats.TryGetValue(propertyName, out var f) ? f : 0;
        public void SetFloat(string propertyName, float value) => floats[propertyName] = value;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        [NonSerialized] bool[] own = new bool[0];

        Material Own(int i)
        {
            if (own.Length != sharedMaterials.Length) Array.Resize(ref own, sharedMaterials.Length);
            if (!own[i] && sharedMaterials[i] != null)
            {
                sharedMaterials[i] = new Material(sharedMaterials[i]) { name = sharedMaterials[i].name + " (Instance)" };
                own[i] = true;
            }
            return sharedMaterials[i];
        }

        public Material sharedMaterial
        {
            get => sharedMaterials.Length > 0 ? sharedMaterials[0] : null;
            set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; }
        }

        public Material material
        {
            get => sharedMaterials.Length > 0 ? Own(0) : null;
            set
            {
                sharedMaterial = value;
                if (own.Length != sharedMaterials.Length) Array.Resize(ref own, sharedMaterials.Length);
                own[0] = true;
            }
        }

        public Material[] materials
        {
            get { for (int i = 0; i < sharedMaterials.Length; i++) Own(i); return (Material[])sharedMaterials.Clone(); }
            set { sharedMaterials = (Material[])value.Clone(); own = Enumerable.Repeat(true, value.Length).ToArray(); }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
    }

    public class AudioListener : Behaviour { }

    public class Light : Behaviour
    {
        public float range = 10f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;
        public float volume = 1f;
        public bool loop;
        public float time;
        [NonSerialized] bool playing;
        [NonSerialized] float started;

        public bool isPlaying => playing && (loop || clip == null || Time.time < started + clip.length - time);

        bool Audible()
        {
            if (enabled && gameObject.activeInHierarchy) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        public void Play()
        {
            if (!Audible()) return;
            playing = true;
            started = Time.time;
            World.current?.Show("sound " + (clip == null ? "none" : clip.name));
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (!Audible()) return;
            World.current?.Show("sound " + (oneShot == null ? "none" : oneShot.name));
        }

        public void Stop() => playing = false;
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public WrapMode wrapMode;
    }

    public class Animation : Behaviour
    {
        public List<AnimationClip> clips = new List<AnimationClip>();
        public List<string> clipNames = new List<string>();
        [NonSerialized] string current;
        [NonSerialized] float started;

        public void AddClip(AnimationClip clip, string newName)
        {
            clips.Add(clip);
            clipNames.Add(newName);
        }

        AnimationClip Clip(string name)
        {
            int i = clipNames.IndexOf(name);
            return i < 0 ? null : clips[i];
        }

        public bool Play(string animation)
        {
            if (Clip(animation) == null) return false;
            current = animation;
            started = Time.time;
            return true;
        }

        /// <summary>
        /// Here the new clip starts at once with no blend, unlike Unity's CrossFade, which fades it
        /// in over time.
        /// </summary>
        public void CrossFade(string animation) => Play(animation);
        public void Stop() => current = null;

        public bool IsPlaying(string name)
        {
            AnimationClip c = current == name ? Clip(name) : null;
            return c != null && (c.wrapMode != WrapMode.Once || Time.time < started + c.length);
        }

        public bool isPlaying => current != null && IsPlaying(current);
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        /// <summary>Where the placeholder art lies: Resources/ beside the program.</summary>
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Registers a prefab under the path the scripts load it by (the host's part).</summary>
        public static void Register(string path, GameObject prefab) => prefabs[path] = prefab;

        public static T Load<T>(string path) where T : Object => Load(path) as T;

        public static Object Load(string path)
        {
            if (prefabs.TryGetValue(path, out var p)) return p;
            if (loaded.TryGetValue(path, out var o)) return o;
            string file = Path.Combine(root, path);
            string name = Path.GetFileName(path);
            if (File.Exists(file + ".png"))
            {
                byte[] b = File.ReadAllBytes(file + ".png");
                // Only the width and height are read from the PNG header; no pixels are loaded,
                // whereas Unity's texture holds the image.
                o = new Texture2D(BigEndian(b, 16), BigEndian(b, 20)) { name = name };
            }
            else if (File.Exists(file + ".wav"))
                o = new AudioClip { name = name, length = WavLength(File.ReadAllBytes(file + ".wav")) };
            return loaded[path] = o;
        }

        public static Object GetBuiltinResource(Type type, string path)
        {
            // Each call makes a new empty object named by the path, whereas Unity returns its
            // built-in asset.
            var o = (Object)Activator.CreateInstance(type);
            o.name = path;
            return o;
        }

        static int BigEndian(byte[] b, int at) => b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
        static int LittleEndian(byte[] b, int at) => b[at] | b[at + 1] << 8 | b[at + 2] << 16 | b[at + 3] << 24;

        static float WavLength(byte[] b)
        {
            int byteRate = 0;
            for (int at = 12; at + 8 <= b.Length;)
            {
                string id = System.Text.Encoding.ASCII.GetString(b, at, 4);
                int size = LittleEndian(b, at + 4);
                if (id == "fmt ") byteRate = LittleEndian(b, at + 16);
                if (id == "data") return byteRate > 0 ? (float)size / byteRate : 0;
                at += 8 + size + (size & 1);
            }
            return 0;
        }
    }
}
