// Stands in for the Post Processing Stack v2 camera layer; nothing is drawn, so it only exists to be found and switched.
namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessLayer : MonoBehaviour
    {
    }
}
