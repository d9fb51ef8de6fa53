/*
 * Turns a Unity Gradient into a flat, vertex-colored strip of quads. CreateMesh places one
 * horizontal pair of vertices at each color key's time, joins neighboring pairs with two
 * triangles, and then copies the keys into cacheGradient. GradientSkyObject calls
 * CreateDefaultGradient, CreateMesh and CreateMeshRenderer in Reset. In each Update it compares
 * gradient against cacheGradient, by key count and with IsColorKeyApproxEqual, and rebuilds the
 * mesh when they differ.
 */
using UnityEngine;

namespace Talteto
{
    /// <summary>
    /// Base component for gradient meshes; each step is protected virtual so a subclass can replace
    /// it.
    /// </summary>
    public class GradientSkyCommon : MonoBehaviour
    {
        public Gradient gradient;
        /// <summary>
        /// Copy of gradient's keys taken at the end of CreateMesh, so later edits can be detected
        /// by comparing against it.
        /// </summary>
        [HideInInspector]
        public Gradient cacheGradient;

        #region core support methods

        /// <summary>
        /// Falls back to the default gradient when none is set, so gradient is non-null for the
        /// rest of this method.
        /// </summary>
        protected virtual Mesh CreateMesh()
        {
            if(gradient == null) {
                CreateDefaultGradient();
            }

            // The strip spans x from -0.5 to 0.5 and puts each key at y = time - 0.5, so keys at
            // times 0 and 1 land on the bottom and top edges of a unit square.
            float width = 1f;
            float height = 1f;
            Mesh _mesh = new Mesh();
            int nVertices = gradient.colorKeys.Length * 2;
            Vector3[] vertices = new Vector3[nVertices];
            Vector3[] normals = new Vector3[nVertices];
            Vector2[] uvs = new Vector2[nVertices];
            Color[] colors = new Color[nVertices];

            for(int i=0; i<gradient.colorKeys.Length; i++) {
                vertices[i*2] = new Vector3(-width/2f, gradient.colorKeys[i].time - height/2f, 0.0f);
                vertices[i*2+1] = new Vector3(width/2f, gradient.colorKeys[i].time - height/2f, 0.0f);
                normals[i*2] = -Vector3.forward;
                normals[i*2+1] = -Vector3.forward;
                uvs[i*2] = new Vector3(0.0f, gradient.colorKeys[i].time);
                uvs[i*2+1] = new Vector3(1.0f, gradient.colorKeys[i].time);
                colors[i*2] = gradient.colorKeys[i].color;
                colors[i*2+1] = gradient.colorKeys[i].color;
            }

            _mesh.vertices = vertices;
            // Band i joins pairs i and i+1 as triangles (2i, 2i+2, 2i+1) and (2i+2, 2i+3, 2i+1);
            // with three keys this gives (0,2,1), (2,3,1), (2,4,3) and (4,5,3).
            int[] triangles = new int[gradient.colorKeys.Length * 3 * 2];
            for (int i= 0; i < gradient.colorKeys.Length - 1; i++) {
                triangles[i * 6] = i * 2;
                triangles[i * 6 + 1] = i * 2 + 2;
                triangles[i * 6 + 2] = i * 2 + 1;
                triangles[i * 6 + 3] = i * 2 + 2;
                triangles[i * 6 + 4] = i * 2 + 3;
                triangles[i * 6 + 5] = i * 2 + 1;
            }
            _mesh.triangles = triangles;
            _mesh.normals = normals;
            _mesh.uv = uvs;
            _mesh.colors = colors;

            cacheGradient = new Gradient();
            cacheGradient.SetKeys(gradient.colorKeys, gradient.alphaKeys);

            return _mesh;
        }

        /// <summary>
        /// Three color keys at times 0, 0.5 and 1, with alpha held at 1 across the whole range.
        /// </summary>
        protected virtual void CreateDefaultGradient()
        {
            gradient = new Gradient();
            var colorKey = new GradientColorKey[3];
            colorKey[0].color = new Color(209.0f / 256.0f, 230.0f / 256.0f, 247.0f / 256.0f);
            colorKey[0].time = 0.0f;
            colorKey[1].color = new Color(93.0f / 256.0f, 180.0f / 256.0f, 253.0f / 256.0f);
            colorKey[1].time = 0.5f;
            colorKey[2].color = new Color(2.0f / 256.0f, 2.0f / 256.0f, 62.0f / 256.0f);
            colorKey[2].time = 1.0f;

            var alphaKey = new GradientAlphaKey[2];
            alphaKey[0].alpha = 1f;
            alphaKey[0].time = 0f;
            alphaKey[1].alpha = 1f;
            alphaKey[1].time = 1f;

            gradient.SetKeys(colorKey, alphaKey);
        }

        /// <summary>
        /// Alpha is not compared; keys match when time and r, g, b each differ by at most 0.01, so
        /// times 0.5 and 0.508 match but 0.5 and 0.52 do not.
        /// </summary>
        protected virtual bool IsColorKeyApproxEqual(GradientColorKey _colorKey1, GradientColorKey _colorKey2)
        {
            if(Mathf.Abs(_colorKey1.time - _colorKey2.time) > 0.01f) {
                return false;
            }
            if(Mathf.Abs(_colorKey1.color.r - _colorKey2.color.r) > 0.01f) {
                return false;
            }
            if(Mathf.Abs(_colorKey1.color.g - _colorKey2.color.g) > 0.01f) {
                return false;
            }
            if(Mathf.Abs(_colorKey1.color.b - _colorKey2.color.b) > 0.01f) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Expects a MeshRenderer on the given transform, which defaults to this one, and turns off
        /// occlusion, shadows, and light and reflection probes for it.
        /// </summary>
        protected virtual void CreateMeshRenderer(Transform _transform = null)
        {
            if(_transform == null) {
                _transform = this.transform;
            }
            MeshRenderer _mr = _transform.GetComponent<MeshRenderer>();
            _mr.allowOcclusionWhenDynamic = false;

            _mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            _mr.receiveShadows = false;
            _mr.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
            _mr.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
        }

        #endregion
    }
}
