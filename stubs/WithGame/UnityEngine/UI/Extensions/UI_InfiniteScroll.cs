// Stands in for UI Extensions' UI_InfiniteScroll: wraps scroll items around as they leave the view; nothing is drawn here.
namespace UnityEngine.UI.Extensions
{
    public class UI_InfiniteScroll : MonoBehaviour
    {
        // Takes the scroll content as it is now; with nothing drawn, there is no item to move.
        public void Init()
        {
        }
    }
}
