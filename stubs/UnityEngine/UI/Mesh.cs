// Stand-in for the Unity engine: UIVertex, VertexHelper and the mesh effects (BaseMeshEffect, Shadow, Outline). Plain replacement, not Unity's code.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
    }
}

namespace UnityEngine.UI
{
    /// <summary>The vertices and triangles a Graphic builds for its mesh.</summary>
    public class VertexHelper
    {
        private readonly List<UIVertex> m_Verts = new List<UIVertex>();
        private readonly List<int> m_Indices = new List<int>();

        public int currentVertCount => m_Verts.Count;

        public void Clear() { m_Verts.Clear(); m_Indices.Clear(); }
        public void AddVert(UIVertex v) => m_Verts.Add(v);
        public void AddTriangle(int idx0, int idx1, int idx2) { m_Indices.Add(idx0); m_Indices.Add(idx1); m_Indices.Add(idx2); }
        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = m_Verts[i];
        public void SetUIVertex(UIVertex vertex, int i) => m_Verts[i] = vertex;

        /// <summary>Adds copies of the current mesh moved by the offsets and recoloured (the shadow effects).</summary>
        internal void AddShiftedCopies(Vector2[] offsets, Color32 color, bool keepAlpha)
        {
            int vertCount = m_Verts.Count, indexCount = m_Indices.Count;
            foreach (var offset in offsets) AddShiftedCopy(vertCount, indexCount, offset, color, keepAlpha);
        }

        private void AddShiftedCopy(int vertCount, int indexCount, Vector2 offset, Color32 color, bool keepAlpha)
        {
            int start = m_Verts.Count;
            for (int i = 0; i < vertCount; i++)
            {
                var v = m_Verts[i];
                v.position += new Vector3(offset.x, offset.y, 0f);
                var c = color;
                if (keepAlpha) c.a = (byte)(c.a * v.color.a / 255);
                v.color = c;
                m_Verts.Add(v);
            }
            for (int i = 0; i < indexCount; i++) m_Indices.Add(m_Indices[i] + start);
        }
    }

    /// <summary>A component that changes the mesh of the Graphic on the same object.</summary>
    public abstract class BaseMeshEffect : UIBehaviour
    {
        protected Graphic graphic => GetComponent<Graphic>();

        public abstract void ModifyMesh(VertexHelper vh);

        protected override void OnEnable() { base.OnEnable(); var g = graphic; if (g != null) g.SetVerticesDirty(); }
        protected override void OnDisable() { var g = graphic; if (g != null) g.SetVerticesDirty(); base.OnDisable(); }
    }

    /// <summary>Adds a shadow copy of the mesh under it.</summary>
    public class Shadow : BaseMeshEffect
    {
        [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] private Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField] private bool m_UseGraphicAlpha = true;

        public Color effectColor { get => m_EffectColor; set { m_EffectColor = value; Dirty(); } }
        public Vector2 effectDistance { get => m_EffectDistance; set { m_EffectDistance = value; Dirty(); } }

        private void Dirty() { var g = graphic; if (g != null) g.SetVerticesDirty(); }

        internal virtual Vector2[] Offsets(Vector2 d) => new[] { d };

        public override void ModifyMesh(VertexHelper vh)
        {
            if (IsActive()) vh.AddShiftedCopies(Offsets(m_EffectDistance), m_EffectColor, m_UseGraphicAlpha);
        }
    }

    /// <summary>Adds four shadow copies around the mesh.</summary>
    public class Outline : Shadow
    {
        internal override Vector2[] Offsets(Vector2 d) => new[] { d, new Vector2(d.x, -d.y), new Vector2(-d.x, d.y), -d };
    }
}
