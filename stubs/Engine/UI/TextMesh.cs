// Stand-in for the engine's TextMesh (3D text): holds its text, font, size, colour and alignment; nothing is drawn.
namespace UnityEngine
{
    public enum TextAlignment { Center = 1 }

    public class TextMesh : Component
    {
        public string text { get; set; }
        public Font font { get; set; }
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
        public int fontSize { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
