// Stand-in for the engine's text editor helper: Copy puts the selected text on the engine's clipboard.
namespace UnityEngine
{
    public class TextEditor
    {
        public string text = "";
        string selected = "";

        public void SelectAll() { selected = text; }

        public void Copy() { GUIUtility.systemCopyBuffer = selected; }
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer = "";
    }
}
