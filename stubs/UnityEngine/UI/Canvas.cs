// Stand-in for the Unity engine: Canvas, CanvasGroup, CanvasRenderer, CanvasScaler, GraphicRaycaster. Plain replacement, not Unity's code.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>Root of a UI tree: holds its sorting and camera; draws nothing.</summary>
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool overrideSorting { get; set; }
        float m_ScaleFactor = 1f;
        internal float scaleFactor { get => m_ScaleFactor; set { m_ScaleFactor = value; Place(); } }

        void OnEnable() => Place();

        /// <summary>A root canvas (screen space overlay, the mode a new canvas has) covers the screen: its rect is the screen's
        /// size over the scale factor, centred on the screen, scaled by the factor, so its children lie in screen pixels.</summary>
        void Place()
        {
            if (!isActiveAndEnabled || rootCanvas != this || !(transform is RectTransform rt)) return;
            rt.anchorMin = rt.anchorMax = rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width / m_ScaleFactor, Screen.height / m_ScaleFactor);
            rt.localScale = new Vector3(m_ScaleFactor, m_ScaleFactor, m_ScaleFactor);
            rt.rotation = Quaternion.identity;
            rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        }

        /// <summary>The outermost enabled canvas above (or this one).</summary>
        internal Canvas rootCanvas
        {
            get
            {
                var root = this;
                for (var t = transform.parent; t != null; t = t.parent)
                {
                    var c = t.GetComponent<Canvas>();
                    if (c != null && c.isActiveAndEnabled) root = c;
                }
                return root;
            }
        }

        internal static Canvas FindFor(Transform from)
        {
            for (var t = from; t != null; t = t.parent)
            {
                var c = t.GetComponent<Canvas>();
                if (c != null && c.isActiveAndEnabled) return c;
            }
            return null;
        }
    }

    /// <summary>Fades a UI subtree as a group.</summary>
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
    }

    /// <summary>The draw side of a Graphic; keeps its flags.</summary>
    public sealed class CanvasRenderer : Component
    {
        public bool cull { get; set; }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Works out the canvas scale factor from the screen size and the reference resolution (scale-with-screen-size mode).</summary>
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }

        [SerializeField] private Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        [SerializeField] private ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        [SerializeField] private float m_MatchWidthOrHeight;

        public Vector2 referenceResolution { get => m_ReferenceResolution; set => m_ReferenceResolution = value; }
        public ScreenMatchMode screenMatchMode { get => m_ScreenMatchMode; set => m_ScreenMatchMode = value; }
        public float matchWidthOrHeight { get => m_MatchWidthOrHeight; set => m_MatchWidthOrHeight = value; }

        protected virtual void Update()
        {
            var canvas = GetComponent<Canvas>();
            if (canvas == null) return;
            float w = Screen.width / m_ReferenceResolution.x, h = Screen.height / m_ReferenceResolution.y;
            if (w <= 0f || h <= 0f || float.IsInfinity(w) || float.IsInfinity(h)) return;
            float s = m_ScreenMatchMode switch
            {
                ScreenMatchMode.Expand => Mathf.Min(w, h),
                ScreenMatchMode.Shrink => Mathf.Max(w, h),
                _ => (float)System.Math.Pow(2, System.Math.Log2(w) + (System.Math.Log2(h) - System.Math.Log2(w)) * m_MatchWidthOrHeight),
            };
            canvas.scaleFactor = s;
        }
    }

    /// <summary>Finds the Graphics of its canvas that lie under a screen point, top-most first.</summary>
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var canvas = GetComponent<Canvas>();
            if (canvas == null || !canvas.isActiveAndEnabled) return;
            var cam = canvas.rootCanvas.worldCamera;
            var order = new Dictionary<Transform, int>(ReferenceEqualityComparer.Instance);
            Number(canvas.transform, order);
            var hits = new List<(Graphic g, int depth)>();
            foreach (var g in Graphic.Active())
            {
                if (!g.RaycastTarget || !g.IsActive() || g.canvas != canvas) continue;
                if (!order.TryGetValue(g.transform, out int depth)) continue;
                if (Contains(g.rectTransform, eventData.position, cam)) hits.Add((g, depth));
            }
            hits.Sort((a, b) => b.depth.CompareTo(a.depth));
            int sortingOrder = (canvas.overrideSorting ? canvas : canvas.rootCanvas).sortingOrder;
            foreach (var (g, depth) in hits)
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = g.gameObject, module = this, depth = depth, sortingOrder = sortingOrder,
                    index = resultAppendList.Count,
                });
        }

        private static void Number(Transform t, Dictionary<Transform, int> order)
        {
            order[t] = order.Count;
            for (int i = 0; i < t.childCount; i++) Number(t.GetChild(i), order);
        }

        /// <summary>Whether the screen point, cast onto the rect's plane, falls inside the rect.</summary>
        internal static bool Contains(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            if (rect == null) return false;
            Vector3 origin, dir;
            if (cam == null) { origin = new Vector3(screenPoint.x, screenPoint.y, 0f); dir = Vector3.forward; }
            else { var ray = cam.ScreenPointToRay(screenPoint); origin = ray.origin; dir = ray.direction; }
            Vector3 normal = rect.rotation * new Vector3(0f, 0f, -1f);
            float den = Vector3.Dot(dir, normal);
            if (Mathf.Abs(den) < 1e-6f) return false;
            float dist = Vector3.Dot(rect.position - origin, normal) / den;
            var local = rect.InverseTransformPoint(origin + dir * dist);
            return rect.rect.Contains(new Vector2(local.x, local.y));
        }
    }
}
