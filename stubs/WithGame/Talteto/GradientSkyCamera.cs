// Stands in for Talteto's GradientSkyCamera: the camera's sky background mesh, rebuilt from the gradient when it changes.
using UnityEngine;

namespace Talteto
{
    public class GradientSkyCamera : GradientSkyCommon
    {
        Mesh mesh;

        void Awake()
        {
            mesh = CreateMesh();
        }

        void Update()
        {
            if (gradient == null) return;
            if (gradient.colorKeys.Length != cacheGradient.colorKeys.Length) { mesh = CreateMesh(); return; }
            for (int i = 0; i < gradient.colorKeys.Length; i++)
                if (!IsColorKeyApproxEqual(gradient.colorKeys[i], cacheGradient.colorKeys[i])) { mesh = CreateMesh(); return; }
        }
    }
}
