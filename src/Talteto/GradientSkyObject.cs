using UnityEngine;

namespace Talteto
{
    /// <summary>
    /// ExecuteInEditMode lets Update run in the editor, so gradient edits made in the inspector
    /// rebuild the mesh immediately.
    /// </summary>
    [RequireComponent(typeof(MeshFilter))]
    [RequireComponent(typeof(MeshRenderer))]
    [ExecuteInEditMode]
    public class GradientSkyObject : GradientSkyCommon
    {
        [HideInInspector]
        public MeshFilter meshFilter;

        void Reset()
        {
            // create a default gradient
            CreateDefaultGradient();

            // get MeshFilter
            meshFilter = GetComponent<MeshFilter>();
            // create mesh
            meshFilter.sharedMesh = CreateMesh();

            // configure MeshRenderer
            CreateMeshRenderer();

            // create and set Material
            Material _material = new Material(Shader.Find("Custom/VertexColorObject"));
            GetComponent<MeshRenderer>().sharedMaterial = _material;

            // reset Transform
            transform.localScale = new Vector3(20f, 10f, 1f);
        }

        // Update is called once per frame
        void Update()
        {
            // when the number of keys changes, recreate mesh
            if(gradient.colorKeys.Length != cacheGradient.colorKeys.Length) {
                // Return before the key loop below, which indexes both key arrays by the same
                // index and would overrun the shorter one.
                meshFilter.sharedMesh = CreateMesh();
                return;
            }

            // when a key is changed, recreate mesh
            for(int i=0; i<gradient.colorKeys.Length; i++) {
                if (!IsColorKeyApproxEqual(gradient.colorKeys[i], cacheGradient.colorKeys[i])) {
                    meshFilter.sharedMesh = CreateMesh();
                    return;
                }
            }
        }
    }
}
