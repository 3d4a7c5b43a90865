// Stand-in for the Unity engine: RectTransform (anchors, pivot, size; rect and corners computed from the parent).
// Plain replacement, not Unity's code.
namespace UnityEngine
{
    public sealed partial class RectTransform : Transform
    {
        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f), m_Pivot = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchoredPosition, m_SizeDelta = new Vector2(100f, 100f);

        internal RectTransform() { }

        internal override void TakeOver(Transform old)
        {
            base.TakeOver(old);
            LocalPos = old.m_LocalPosition;
        }

        Rect ParentRect => m_Parent is RectTransform p ? p.rect : default;

        /// <summary>The point in the parent's space that anchoredPosition is measured from.</summary>
        Vector2 AnchorReference
        {
            get
            {
                var pr = ParentRect;
                float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
                float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
                return new Vector2(pr.x + ax * pr.width, pr.y + ay * pr.height);
            }
        }

        internal override Vector3 LocalPos
        {
            get { var r = AnchorReference; return new Vector3(r.x + m_AnchoredPosition.x, r.y + m_AnchoredPosition.y, m_LocalPosition.z); }
            set { var r = AnchorReference; m_AnchoredPosition = new Vector2(value.x - r.x, value.y - r.y); m_LocalPosition = new Vector3(0f, 0f, value.z); }
        }

        public Vector2 anchoredPosition { get => m_AnchoredPosition; set => m_AnchoredPosition = value; }

        public Vector3 anchoredPosition3D
        {
            get => new Vector3(m_AnchoredPosition.x, m_AnchoredPosition.y, m_LocalPosition.z);
            set { m_AnchoredPosition = new Vector2(value.x, value.y); m_LocalPosition.z = value.z; }
        }

        public Vector2 sizeDelta { get => m_SizeDelta; set { var r = rect; m_SizeDelta = value; Changed(r); } }
        public Vector2 anchorMin { get => m_AnchorMin; set { var r = rect; m_AnchorMin = value; Changed(r); } }
        public Vector2 anchorMax { get => m_AnchorMax; set { var r = rect; m_AnchorMax = value; Changed(r); } }
        public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }

        public Vector2 offsetMin
        {
            get => m_AnchoredPosition - Mul(m_SizeDelta, m_Pivot);
            set { var r = rect; var max = offsetMax; m_SizeDelta = max - value; m_AnchoredPosition = value + Mul(m_SizeDelta, m_Pivot); Changed(r); }
        }

        public Vector2 offsetMax
        {
            get => m_AnchoredPosition + Mul(m_SizeDelta, new Vector2(1f - m_Pivot.x, 1f - m_Pivot.y));
            set { var r = rect; var min = offsetMin; m_SizeDelta = value - min; m_AnchoredPosition = min + Mul(m_SizeDelta, m_Pivot); Changed(r); }
        }

        /// <summary>The rectangle in local space: anchored span of the parent plus sizeDelta, placed around the pivot.</summary>
        public Rect rect
        {
            get
            {
                var pr = ParentRect;
                float w = pr.width * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x;
                float h = pr.height * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y;
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        /// <summary>Sends OnRectTransformDimensionsChange here and to stretched children when the size changed.</summary>
        void Changed(Rect before)
        {
            var now = rect;
            if (now.width == before.width && now.height == before.height) return;
            if (m_GameObject is null || !m_GameObject.activeInHierarchy) return;
            Engine.SendDimensionsChange(m_GameObject);
            foreach (var c in m_Children.ToArray())
                if (c is RectTransform rc && (rc.m_AnchorMin.x != rc.m_AnchorMax.x || rc.m_AnchorMin.y != rc.m_AnchorMax.y)) rc.Changed(new Rect(0f, 0f, -1f, -1f));
        }

        static Vector2 Mul(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);

        /// <summary>
        /// No length check in this stub: an array shorter than four throws
        /// IndexOutOfRangeException, where Unity logs an error and returns. GetWorldCorners
        /// inherits this through its call here.
        /// </summary>
        public void GetLocalCorners(Vector3[] corners)
        {
            var r = rect;
            float x0 = r.x, y0 = r.y, x1 = r.x + r.width, y1 = r.y + r.height;
            corners[0] = new Vector3(x0, y0, 0f);
            corners[1] = new Vector3(x0, y1, 0f);
            corners[2] = new Vector3(x1, y1, 0f);
            corners[3] = new Vector3(x1, y0, 0f);
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
        }
    }
}
