// Stand-in for the engine's Gizmos and immediate-mode GUI (GUI, GUIStyle): nothing draws; buttons are never pressed.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public class GUIStyle
    {
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;

        public static void Label(Rect position, string text, GUIStyle style) { }
        /// <summary>
        /// Always false here, whereas Unity returns true when the user clicks the button.
        /// </summary>
        public static bool Button(Rect position, string text) => false;
    }
}
