// Stand-in for the NavMesh components package's NavMeshSurface: a data component; baking does nothing, as the stand-in agents walk on any ground.
namespace UnityEngine.AI
{
    public class NavMeshSurface : MonoBehaviour
    {
        public int defaultArea;

        public void BuildNavMesh()
        {
        }
    }
}
