// Stands in for UI Extensions' UILineRenderer: a UI graphic that keeps the line's points and thickness; nothing is drawn.
namespace UnityEngine.UI.Extensions
{
    public class UILineRenderer : MaskableGraphic
    {
        public Vector2[] Points { get; set; }
        public float LineThickness { get; set; } = 2f;
    }
}
