// Stand-in for Unity's immediate-mode GUI: draws nothing, records what each frame shows (labels, buttons,
// fields, in screen pixels after GUI.matrix) and answers the player's clicks and typing the way Unity's
// controls do: the first control under a press takes it, a button fires when released over it, a text
// field clicked takes the keyboard (the typed characters, '\b' a backspace).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight }
    public enum FontStyle { Normal, Bold }

    public class GUIStyleState
    {
        public Color textColor = Color.white;
        public Texture2D background;
    }

    public class GUIStyle
    {
        public string name = string.Empty;
        public TextAnchor alignment;
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
        public FontStyle fontStyle;
        public bool wordWrap = true;
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { name = other.name; alignment = other.alignment; normal = new GUIStyleState { textColor = other.normal.textColor }; fontSize = other.fontSize; wordWrap = other.wordWrap; }
        public static implicit operator GUIStyle(string styleName) => GUI.skin.Find(styleName);

        /// <summary>The height of the text wrapped to the width, with characters of about 0.55 of the font size.</summary>
        public float CalcHeight(GUIContent content, float width)
        {
            float size = fontSize > 0 ? fontSize : 14, perLine = Math.Max(1, (int)(width / (size * 0.55f)));
            int lines = (content.text ?? string.Empty).Split('\n').Sum(l => Math.Max(1, (int)Math.Ceiling(l.Length / perLine)));
            return lines * size * 1.25f;
        }
    }

    public class GUIContent
    {
        public string text;
        public GUIContent(string text) { this.text = text; }
    }

    public class GUISkin : Object
    {
        public GUIStyle box = new GUIStyle { name = "box" }, label = new GUIStyle { name = "label" }, button = new GUIStyle { name = "button" },
            textField = new GUIStyle { name = "textfield" }, window = new GUIStyle { name = "window" };
        internal GUIStyle Find(string styleName) => new[] { box, label, button, textField, window }
            .FirstOrDefault(s => string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) ?? label;
    }

    public static class GUI
    {
        /// <summary>One thing a frame's GUI shows: its kind (label, button, field, box, grid, window, texture), its text and
        /// where it is on the screen in pixels from the top left.</summary>
        public sealed class Shown
        {
            public string Kind, Text;
            public Rect ScreenRect;
            public bool Enabled = true, Focused;
            public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "{0,-7} x={1:0} y={2:0} w={3:0} h={4:0}{5}{6} \"{7}\"", Kind, ScreenRect.x, ScreenRect.y, ScreenRect.width, ScreenRect.height,
                Enabled ? "" : " (disabled)", Focused ? " (focus)" : "", (Text ?? string.Empty).Replace("\n", "\\n"));
        }

        enum Phase { Repaint, MouseDown, MouseUp, Keys, Wheel }

        static readonly GUISkin defaultSkin = new GUISkin();
        static GUISkin current = defaultSkin;
        public static GUISkin skin { get => current; set => current = value ?? defaultSkin; }
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static bool enabled = true;
        public static bool changed; // set when the player changes a control's value (a grid cell clicked, a field typed into)

        static Phase phase;
        static bool used;
        static Vector2 point;
        static object owner;
        static int controlIndex;
        static (object owner, int index)? hot, focus;
        static readonly List<Vector2> offsets = new List<Vector2>();
        static readonly List<Rect> clips = new List<Rect>();
        static List<Shown> building = new List<Shown>();

        /// <summary>What the last frame's GUI showed, in the order it was drawn.</summary>
        public static IReadOnlyList<Shown> LastFrame { get; private set; } = new List<Shown>();

        internal static void Reset() { hot = focus = null; LastFrame = new List<Shown>(); matrix = Matrix4x4.identity; enabled = true; current = defaultSkin; }

        // Runs OnGUI of every live script once for each input event of the frame, then once to repaint.
        internal static void RunFrame(List<MonoBehaviour> scripts)
        {
            var mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            if (Input.GetMouseButtonDown(0)) Pass(scripts, Phase.MouseDown, mouse);
            if (Input.typed.Length > 0) Pass(scripts, Phase.Keys, mouse);
            if (Input.GetAxis("Mouse ScrollWheel") != 0) Pass(scripts, Phase.Wheel, mouse);
            if (Input.GetMouseButtonUp(0)) { Pass(scripts, Phase.MouseUp, mouse); hot = null; }
            building = new List<Shown>();
            Pass(scripts, Phase.Repaint, mouse);
            LastFrame = building;
        }

        static void Pass(List<MonoBehaviour> scripts, Phase p, Vector2 mouse)
        {
            phase = p; used = false; point = mouse;
            if (p == Phase.MouseDown) focus = null;
            foreach (var mb in scripts)
            {
                if (!mb || !mb.enabled) continue;
                owner = mb; controlIndex = 0; changed = false; matrix = Matrix4x4.identity; enabled = true; current = defaultSkin;
                offsets.Clear(); clips.Clear();
                UnityStandIn.Runtime.Send(mb, "OnGUI");
            }
            matrix = Matrix4x4.identity; enabled = true; current = defaultSkin;
        }

        static Vector2 Offset => offsets.Count == 0 ? Vector2.zero : offsets[offsets.Count - 1];

        static Rect ToScreen(Rect r)
        {
            Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.x + Offset.x, r.y + Offset.y, 0));
            Vector3 b = matrix.MultiplyPoint3x4(new Vector3(r.x + Offset.x + r.width, r.y + Offset.y + r.height, 0));
            return new Rect(a.x, a.y, b.x - a.x, b.y - a.y);
        }

        static bool Under(Rect r)
        {
            Vector3 local = matrix.inverse.MultiplyPoint3x4(new Vector3(point.x, point.y, 0));
            var p = new Vector2(local.x - Offset.x, local.y - Offset.y);
            if (clips.Count > 0 && !clips[clips.Count - 1].Contains(new Vector2(local.x, local.y))) return false;
            return r.Contains(p);
        }

        static void Record(string kind, Rect r, string text, bool focused = false)
        {
            if (phase == Phase.Repaint)
                building.Add(new Shown { Kind = kind, Text = text, ScreenRect = ToScreen(r), Enabled = enabled, Focused = focused });
        }

        // A clickable control: taken by a press over it, fires when released over it.
        static bool Clicked(Rect r)
        {
            var id = (owner, controlIndex++);
            if (!enabled || used) return false;
            if (phase == Phase.MouseDown && Under(r)) { hot = id; used = true; }
            else if (phase == Phase.MouseUp && hot.HasValue && hot.Value.Equals(id)) { used = true; return Under(r); }
            return false;
        }

        public static void Label(Rect position, string text) => Record("label", position, text);
        public static void Label(Rect position, string text, GUIStyle style) => Record(style?.name == "box" ? "box" : "label", position, text);

        public static bool Button(Rect position, string text)
        {
            bool fired = Clicked(position);
            Record("button", position, text);
            return fired;
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) =>
            Record("texture", position, image?.name ?? string.Empty);

        public static void SetNextControlName(string name) { } // names serve GUI.FocusControl, which the game doesn't call

        public static string TextField(Rect position, string text)
        {
            var id = (owner, controlIndex++);
            text ??= string.Empty;
            if (enabled && !used)
            {
                if (phase == Phase.MouseDown && Under(position)) { focus = id; used = true; }
                if (phase == Phase.Keys && focus.HasValue && focus.Value.Equals(id))
                {
                    // the typed characters, where '\b' is a backspace (as Unity's Input.inputString)
                    foreach (char c in Input.typed)
                        text = c == '\b' ? (text.Length > 0 ? text.Substring(0, text.Length - 1) : text) : c == '\n' ? text : text + c;
                    used = changed = true;
                }
            }
            Record("field", position, text, focus.HasValue && focus.Value.Equals(id));
            return text;
        }

        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
        {
            int rows = Math.Max(1, (texts.Length + xCount - 1) / xCount);
            float w = position.width / xCount, h = position.height / rows;
            for (int i = 0; i < texts.Length; i++)
            {
                var cell = new Rect(position.x + (i % xCount) * w, position.y + (i / xCount) * h, w, h);
                if (Clicked(cell)) { selected = i; changed = true; }
                Record(i == selected ? "grid*" : "grid", cell, texts[i]);
            }
            return selected;
        }

        public delegate void WindowFunction(int id);

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Record("window", clientRect, text);
            offsets.Add(Offset + new Vector2(clientRect.x, clientRect.y));
            try { func(id); }
            finally { offsets.RemoveAt(offsets.Count - 1); }
            return clientRect;
        }

        public static void DragWindow() { }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            if (phase == Phase.Wheel && !used && Under(position))
            {
                float max = Math.Max(0, viewRect.height - position.height);
                scrollPosition.y = Mathf.Clamp(scrollPosition.y - Input.GetAxis("Mouse ScrollWheel") * 200f, 0, max);
                used = true;
            }
            Record("scroll", position, string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0} of {1:0}", scrollPosition.y, viewRect.height));
            clips.Add(new Rect(position.x + Offset.x, position.y + Offset.y, position.width, position.height));
            offsets.Add(Offset + new Vector2(position.x - scrollPosition.x, position.y - scrollPosition.y));
            return scrollPosition;
        }

        public static void EndScrollView()
        {
            offsets.RemoveAt(offsets.Count - 1);
            clips.RemoveAt(clips.Count - 1);
        }
    }
}
