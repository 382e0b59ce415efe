// Stand-in for UnityEngine.GUI, GUILayout, GUIContent and GUILayoutOption (immediate mode UI): nothing is drawn; texts are recorded, the host clicks and types.
// Host hooks (not Unity API): GUI.HostClick(text) clicks the control showing that text in the next OnGUI pass; GUI.HostType(text) types
// into the focused text control (FocusControl name; if none, the last text control of the previous pass) in the next pass, and the Return
// key adds "\n" to a TextArea; GUI.BeginFrame() is called by the frame loop before the OnGUI calls; GUI.labels holds this pass's label,
// button, toggle and window texts.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static Color color = Color.white, contentColor = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static readonly List<string> labels = new List<string>();
        static List<string> clicks = new List<string>(), pendingClicks = new List<string>();
        static string typed, pendingTyped, focused, nextName;
        static int textCount, lastText = -1;

        static GUI() { Engine.reset += Reset; }

        static void Reset()
        {
            labels.Clear(); clicks.Clear(); pendingClicks.Clear();
            typed = pendingTyped = focused = nextName = null;
            textCount = 0; lastText = -1;
            color = contentColor = Color.white; matrix = Matrix4x4.identity;
        }

        public static void HostClick(string text) { pendingClicks.Add(text); }
        public static void HostType(string text) { pendingTyped += text; }

        public static void BeginFrame()
        {
            labels.Clear();
            clicks = pendingClicks; pendingClicks = new List<string>();
            typed = pendingTyped; pendingTyped = null;
            if (Input.GetKeyDown(KeyCode.Return)) typed += "\n";
            lastText = textCount - 1; textCount = 0; nextName = null;
        }

        // A clickable control showing text: recorded; true once for each host click on that text this pass.
        internal static bool Press(string text) { nextName = null; labels.Add(text); return clicks.Remove(text); }

        // A text control: gets this pass's typed text if it has the focus (or, with none, is the last text control).
        internal static string Edit(string text, bool area)
        {
            string name = nextName;
            nextName = null;
            if (typed != null && (focused != null ? name == focused : textCount == lastText))
            {
                text += area ? typed : typed.Replace("\n", "");
                typed = null;
            }
            textCount++;
            return text;
        }

        public static void Label(Rect position, string text) { labels.Add(text); }
        public static bool Button(Rect position, string text) { return Press(text); }
        // Windows stay where their callers put them.
        public static void DragWindow(Rect position) { }
        public static void SetNextControlName(string name) { nextName = name; }
        public static void FocusControl(string name) { focused = string.IsNullOrEmpty(name) ? null : name; }
    }

    public static class GUILayout
    {
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
        {
            GUI.labels.Add(text);
            func(id);
            return screenRect;
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void Label(string text, params GUILayoutOption[] options) { GUI.labels.Add(text); }
        // An image label is recorded by the texture's name.
        public static void Label(Texture image, params GUILayoutOption[] options) { GUI.labels.Add(image != null ? image.name : ""); }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Press(text); }
        public static bool Button(GUIContent content, params GUILayoutOption[] options) { return GUI.Press(content.text); }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.Press(text) ? !value : value; }
        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) { return Toggle(value, content.text); }
        public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Edit(text, false); }
        public static string TextArea(string text, params GUILayoutOption[] options) { return GUI.Edit(text, true); }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
    }

    // Layout is not computed, so an option carries nothing.
    public sealed class GUILayoutOption { internal GUILayoutOption() { } }

    public class GUIContent
    {
        public string text, tooltip;
        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
    }
}
