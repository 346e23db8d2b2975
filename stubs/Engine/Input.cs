// Stand-in for the game engine's input and immediate-mode GUI (UnityEngine): keys, mouse buttons
// and axes are fed per client by the host program; every GUI call adds one line to the client's
// text screen, buttons answer the host's clicks and text fields its typing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum EventType { MouseDown = 0, MouseUp = 1, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8 }

    public class Event
    {
        public EventType type = EventType.Repaint;
        public KeyCode keyCode;
        public static Event current => World.current.currentEvent;
    }

    public static class Input
    {
        /// <summary>One client's input: what the host holds down, its axes, clicks and typing.</summary>
        public class State
        {
            readonly Dictionary<KeyCode, int> holds = new Dictionary<KeyCode, int>();
            readonly Dictionary<string, (float value, int frames)> axes = new Dictionary<string, (float, int)>();
            HashSet<KeyCode> previous = new HashSet<KeyCode>();
            internal HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
            internal string click;
            internal readonly Dictionary<int, string> typed = new Dictionary<int, string>();
            string nextClick;
            readonly Dictionary<int, string> nextTyped = new Dictionary<int, string>();

            /// <summary>Holds a key (or mouse button) down for the next frames.</summary>
            public void Hold(KeyCode key, int frames) => holds[key] = Math.Max(frames, 1);
            public void SetAxis(string name, float value, int frames) => axes[name] = (value, Math.Max(frames, 1));
            /// <summary>Clicks the button with this text in the next frame.</summary>
            public void Click(string text) => nextClick = text;
            /// <summary>Types text into text field number n (from 1, in draw order) in the next frame.</summary>
            public void Type(int field, string text) => nextTyped[field] = text;

            internal void BeginFrame()
            {
                held = new HashSet<KeyCode>(holds.Keys);
                down = new HashSet<KeyCode>(held.Except(previous));
                up = new HashSet<KeyCode>(previous.Except(held));
                click = nextClick;
                nextClick = null;
                typed.Clear();
                foreach (var t in nextTyped) typed[t.Key] = t.Value;
                nextTyped.Clear();
            }

            /// <summary>
            /// Each frame yields one event: a KeyDown for the lowest-numbered keyboard key pressed
            /// that frame, otherwise a Repaint. Mouse buttons, key releases and Layout passes never
            /// make an event here, unlike Unity, which sends events for these as well.
            /// </summary>
            internal Event MakeEvent()
            {
                var e = new Event();
                KeyCode k = down.Where(d => d < KeyCode.Mouse0).OrderBy(d => d).FirstOrDefault();
                if (k != KeyCode.None) { e.type = EventType.KeyDown; e.keyCode = k; }
                return e;
            }

            internal void EndFrame()
            {
                previous = held;
                foreach (KeyCode k in holds.Keys.ToList())
                    if (--holds[k] <= 0) holds.Remove(k);
                foreach (string a in axes.Keys.ToList())
                    if (axes[a].frames <= 1) axes.Remove(a); else axes[a] = (axes[a].value, axes[a].frames - 1);
            }

            internal float Axis(string name) => axes.TryGetValue(name, out var a) ? a.value : 0f;
        }

        static State S => World.current.input;

        /// <summary>
        /// Only single letters, top-row digits and the names listed below are known. Names that
        /// Unity accepts, such as "up" or "left ctrl", throw here.
        /// </summary>
        internal static KeyCode Parse(string name)
        {
            name = name.Trim().ToLowerInvariant();
            if (name.Length == 1 && name[0] >= 'a' && name[0] <= 'z') return KeyCode.A + (name[0] - 'a');
            if (name.Length == 1 && name[0] >= '0' && name[0] <= '9') return KeyCode.Alpha0 + (name[0] - '0');
            switch (name)
            {
                case "escape": return KeyCode.Escape;
                case "space": return KeyCode.Space;
                case "return": case "enter": return KeyCode.Return;
                case "left shift": return KeyCode.LeftShift;
                case "right shift": return KeyCode.RightShift;
                case "tab": return KeyCode.Tab;
                case "backspace": return KeyCode.Backspace;
                case "`": return KeyCode.BackQuote;
            }
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        public static bool GetKey(KeyCode key) => S.held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => S.down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => S.up.Contains(key);
        public static bool GetKey(string name) => GetKey(Parse(name));
        public static bool GetKeyDown(string name) => GetKeyDown(Parse(name));
        public static bool GetKeyUp(string name) => GetKeyUp(Parse(name));
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool anyKey => S.held.Count > 0;

        /// <summary>
        /// Horizontal and Vertical add only the host's axis value and the W, A, S and D keys, raw
        /// and at once; Unity smooths these axes and also reads arrow keys and joysticks. An axis
        /// name Unity would reject as not set up reads 0 here unless the host set it.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float v = S.Axis(axisName);
            if (axisName == "Horizontal") v += (GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.A) ? 1 : 0);
            else if (axisName == "Vertical") v += (GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.S) ? 1 : 0);
            else return v;
            return Mathf.Clamp(v, -1, 1);
        }
    }

    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public class GUIStyle
    {
        public Font font;
        public int fontSize;
    }

    public class GUISkin : ScriptableObject
    {
        public Font font;
        public GUIStyle label = new GUIStyle();
    }

    public sealed class GUILayoutOption
    {
        internal string text;
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static Color contentColor = Color.white;
        public static GUISkin skin = ScriptableObject.CreateInstance<GUISkin>();
        static int fields;
        static string nextControlName, focused;

        internal static void BeginFrame()
        {
            fields = 0;
            color = contentColor = Color.white;
        }

        /// <summary>One screen line: kind, rect, text, and the text's colour where it is not plain white.</summary>
        internal static void Line(string kind, Rect? rect, string text, bool content = true)
        {
            Color k = content ? contentColor : Color.white;
            Color c = new Color(color.r * k.r, color.g * k.g, color.b * k.b, color.a * k.a);
            string tint = c == Color.white || string.IsNullOrEmpty(text) ? string.Empty :
                $" (colour {c.r:0.##}, {c.g:0.##}, {c.b:0.##}{(c.a < 1 ? $", alpha {c.a:0.##}" : string.Empty)})";
            World.current.Show(kind + (rect.HasValue ? " " + rect.Value : string.Empty) + (string.IsNullOrEmpty(text) ? string.Empty : " " + text) + tint);
        }

        internal static string TexName(Texture t) => t == null ? string.Empty : "[" + t.name + "]";

        internal static bool Clicked(string text)
        {
            Input.State s = World.current.input;
            if (s.click == null || s.click != text) return false;
            s.click = null;
            return true;
        }

        internal static string Field(Rect? rect, string text, int maxLength)
        {
            int n = ++fields;
            if (World.current.input.typed.TryGetValue(n, out var typed)) text = typed;
            text = text ?? string.Empty;
            if (maxLength >= 0 && text.Length > maxLength) text = text.Substring(0, maxLength);
            Line("TextField " + n, rect, text);
            return text;
        }

        public static void Label(Rect position, string text) => Line("Label", position, text);
        public static void Box(Rect position, string text) => Line("Box", position, text);
        public static void Box(Rect position, Texture image) => Line("Box", position, TexName(image));
        /// <summary>
        /// A click is matched by caption, not by mouse position: the first button drawn that frame
        /// with the clicked text returns true, and later buttons with the same text return false.
        /// </summary>
        public static bool Button(Rect position, string text) { Line("Button", position, text); return Clicked(text); }
        public static string TextField(Rect position, string text) => Field(position, text, -1);
        public static string TextField(Rect position, string text, int maxLength) => Field(position, text, maxLength);
        public static void DrawTexture(Rect position, Texture image) => DrawTexture(position, image, ScaleMode.StretchToFill, true);
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) => DrawTexture(position, image, scaleMode, true);
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
        {
            if (image == null) throw new ArgumentNullException("image");
            Line("DrawTexture", position, TexName(image), false);
        }
        public static void BeginGroup(Rect position) => Line("BeginGroup", position, null);
        public static void EndGroup() => Line("EndGroup", null, null);
        /// <summary>
        /// Control names and focus are only stored and change nothing here, unlike Unity, where
        /// FocusControl moves keyboard focus.
        /// </summary>
        public static void SetNextControlName(string name) => nextControlName = name;
        public static void FocusControl(string name) => focused = name;
    }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) => GUI.Line("Label", null, text);
        public static void Box(string text, params GUILayoutOption[] options) => GUI.Line("Box", null, text);
        public static bool Button(string text, params GUILayoutOption[] options) { GUI.Line("Button", null, text); return GUI.Clicked(text); }
        public static string TextField(string text, params GUILayoutOption[] options) => GUI.Field(null, text, -1);
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) => GUI.Field(null, text, maxLength);
        /// <summary>
        /// Adds no screen line and no gap, unlike Unity, which leaves that many pixels of space.
        /// </summary>
        public static void Space(float pixels) { }
        public static void BeginArea(Rect screenRect) => GUI.Line("BeginArea", screenRect, null);
        public static void EndArea() => GUI.Line("EndArea", null, null);
        public static void BeginHorizontal(params GUILayoutOption[] options) => GUI.Line("BeginHorizontal", null, null);
        public static void EndHorizontal() => GUI.Line("EndHorizontal", null, null);
        /// <summary>
        /// Returns the position it was given unchanged, unlike Unity, which returns it moved by the
        /// user's scrolling.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options)
        {
            GUI.Line("BeginScrollView", null, string.Join(" ", options.Select(o => o.text)));
            return scrollPosition;
        }
        public static void EndScrollView() => GUI.Line("EndScrollView", null, null);
        public static GUILayoutOption Width(float width) => new GUILayoutOption { text = "width " + width };
        public static GUILayoutOption Height(float height) => new GUILayoutOption { text = "height " + height };
    }
}
