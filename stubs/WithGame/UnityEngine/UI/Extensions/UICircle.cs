// Stands in for UI Extensions' UICircle: a round UI graphic (only its colour is used).
namespace UnityEngine.UI.Extensions
{
    public class UICircle : MaskableGraphic
    {
    }
}
