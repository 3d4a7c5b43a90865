// Stand-in for the Unity engine: Renderer, MeshRenderer, SkinnedMeshRenderer, MeshFilter and Mesh (state only; draws nothing). Plain replacement, not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        // A renderer starts with a material of its own, as one from an authored prefab would have one.
        [SerializeField] Material[] m_Materials = { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
        [SerializeField] string m_SortingLayerName = "Default";
        [SerializeField] int m_SortingOrder;
        readonly HashSet<Material> m_Instances = new HashSet<Material>();

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value ?? "Default"; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }

        /// <summary>No camera draws here, so a renderer counts as seen while it is switched on in an active object.</summary>
        public bool isVisible => m_Enabled && gameObject != null && gameObject.activeInHierarchy;

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set => m_Materials = value != null ? (Material[])value.Clone() : Array.Empty<Material>();
        }

        /// <summary>The first material, copied for this renderer alone on first use.</summary>
        public Material material
        {
            get => m_Materials.Length > 0 ? Own(0) : null;
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++) Own(i);
                return (Material[])m_Materials.Clone();
            }
            set => sharedMaterials = value;
        }

        Material Own(int i)
        {
            var m = m_Materials[i];
            if (m == null || m_Instances.Contains(m)) return m;
            var copy = new Material(m) { name = m.name + " (Instance)" };
            m_Instances.Add(copy);
            return m_Materials[i] = copy;
        }

        /// <summary>World box: the skinned box moved into the world, or an empty box at the object.</summary>
        public Bounds bounds
        {
            get
            {
                var t = transform;
                if (this is SkinnedMeshRenderer s && t != null)
                    return new Bounds(t.TransformPoint(s.localBounds.center), Vector3.Scale(s.localBounds.extents * 2f, t.lossyScale));
                return new Bounds(t != null ? t.position : Vector3.zero, Vector3.zero);
            }
        }
    }

    public partial class MeshRenderer : Renderer { }

    public partial class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] Bounds m_LocalBounds;

        public Bounds localBounds { get => m_LocalBounds; set => m_LocalBounds = value; }
    }

    public partial class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;

        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
    }

    public partial class Mesh : Object
    {
        public Mesh() { }
    }
}
