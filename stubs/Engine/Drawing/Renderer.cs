// Stand-in for the engine's Renderer family (Mesh/SkinnedMesh/Sprite/Line/Trail renderers): state only, nothing draws.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials;
        bool m_Instanced;

        public bool enabled { get; set; } = true;
        /// <summary>
        /// Only checks the enabled flag and whether the object is active. In Unity, isVisible is
        /// true only while some camera actually renders the renderer.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public bool receiveShadows { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public LightProbeUsage lightProbeUsage { get; set; } = LightProbeUsage.BlendProbes;
        public ReflectionProbeUsage reflectionProbeUsage { get; set; } = ReflectionProbeUsage.BlendProbes;
        public bool allowOcclusionWhenDynamic { get; set; } = true;

        Material[] Slots
        {
            get
            {
                if (m_Materials == null) m_Materials = new[] { new Material() };
                return m_Materials;
            }
        }

        public Material sharedMaterial
        {
            get => Slots.Length > 0 ? Slots[0] : null;
            set { if (Slots.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }

        // As in the engine, reading material gives this renderer its own copies of its materials.
        public Material material
        {
            get { Instance(); return Slots.Length > 0 ? Slots[0] : null; }
            set { sharedMaterial = value; m_Instanced = true; }
        }

        public Material[] materials
        {
            get { Instance(); return (Material[])Slots.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); m_Instanced = true; }
        }

        void Instance()
        {
            if (m_Instanced) return;
            var s = Slots;
            for (int i = 0; i < s.Length; i++)
                if (s[i] != null) s[i] = new Material(s[i]) { name = s[i].name + " (Instance)" };
            m_Instanced = true;
        }

        // World-space box of the renderer's mesh (or a unit box at the object).
        public virtual Bounds bounds
        {
            get
            {
                Mesh mesh = LocalMesh();
                Bounds local = mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.one);
                return TransformBounds(local);
            }
        }

        protected virtual Mesh LocalMesh()
        {
            var mf = GetComponent<MeshFilter>();
            return mf != null ? mf.sharedMesh : null;
        }

        protected Bounds TransformBounds(Bounds local)
        {
            Matrix4x4 m = transform.localToWorldMatrix;
            Vector3 c = local.center, e = local.extents;
            var b = new Bounds(m.MultiplyPoint3x4(c), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                b.Encapsulate(m.MultiplyPoint3x4(c + corner));
            }
            return b;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        readonly Dictionary<int, float> weights = new Dictionary<int, float>();

        public Mesh sharedMesh { get; set; }

        public void SetBlendShapeWeight(int index, float value) => weights[index] = value;
        public float GetBlendShapeWeight(int index) => weights.TryGetValue(index, out var w) ? w : 0f;

        // Snapshot of the shared mesh's vertices (no skinning is simulated).
        public void BakeMesh(Mesh mesh)
        {
            mesh.Clear();
            if (sharedMesh == null) return;
            mesh.vertices = sharedMesh.vertices;
            // Only vertices and triangles are copied, so the baked mesh has no uv, normals or
            // colors. Unity's BakeMesh also fills those attributes and applies the blend-shape
            // weights, which are stored here but never read.
            mesh.triangles = sharedMesh.triangles;
        }

        protected override Mesh LocalMesh() => sharedMesh;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; } = Vector2.one;

        public override Bounds bounds => sprite != null ? TransformBounds(sprite.bounds) : new Bounds(transform.position, Vector3.zero);
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[2];

        public int positionCount
        {
            get => m_Positions.Length;
            set => Array.Resize(ref m_Positions, Math.Max(0, value));
        }

        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public Vector3 GetPosition(int index) => m_Positions[index];

        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public bool useWorldSpace { get; set; } = true;
        public int numCapVertices { get; set; }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float minVertexDistance { get; set; } = 0.1f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        /// <summary>
        /// Does nothing, since no trail points are ever recorded here. Unity's Clear removes all
        /// points of the trail.
        /// </summary>
        public void Clear() { }
    }
}
