// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect. Plain replacement, not Unity's code.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Scrolls its content inside the view (the content's parent rect): normalized positions are computed from the
    /// two rects, velocity carries on with inertia each frame, the movement type keeps the content in bounds, and a
    /// change of position raises onValueChanged in LateUpdate. A live ScrollRect made without content (no authored
    /// prefab) gets a "Content" child of its own size, so the lists built on it have somewhere to go.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] private float m_Elasticity = 0.1f;
        [SerializeField] private bool m_Inertia = true;
        [SerializeField] private float m_DecelerationRate = 0.135f;
        [SerializeField] private Scrollbar m_HorizontalScrollbar;
        [SerializeField] private Scrollbar m_VerticalScrollbar;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        private Vector2 m_Velocity;
        private Vector3 m_PrevPosition;
        private Rect m_PrevContent, m_PrevView;
        private bool m_HasPrev;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public MovementType movementType { get => m_MovementType; set => m_MovementType = value; }
        public float decelerationRate { get => m_DecelerationRate; set => m_DecelerationRate = value; }
        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public Scrollbar verticalScrollbar => m_VerticalScrollbar;

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }

        public float horizontalNormalizedPosition { get => GetNormalized(0); set => SetNormalized(value, 0); }
        public float verticalNormalizedPosition { get => GetNormalized(1); set => SetNormalized(value, 1); }

        public void StopMovement() => m_Velocity = Vector2.zero;

        /// <summary>A finger's drag: the content follows the pointer's movement on the scrolling axes, without inertia
        /// while held; the change is reported in LateUpdate as any other.</summary>
        public virtual void OnBeginDrag(PointerEventData eventData) => m_Velocity = Vector2.zero;

        /// <summary>
        /// Adds the pointer's screen-space delta straight to localPosition. It does not check which
        /// button is held, whether the component is active, or the canvas scale. Unity's ScrollRect
        /// drags only with the left button and maps the pointer into the view's local space. It
        /// also rubber-bands content dragged past the edge under Elastic.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (m_Content == null) return;
            var p = m_Content.localPosition;
            if (m_Horizontal) p.x += eventData.delta.x;
            if (m_Vertical) p.y += eventData.delta.y;
            m_Content.localPosition = p;
        }

        /// <summary>
        /// The body is empty, and nothing in this stub measures velocity during a drag, so released
        /// content stops dead. Unity's ScrollRect works out velocity from the drag in LateUpdate,
        /// so a flick keeps moving under inertia.
        /// </summary>
        public virtual void OnEndDrag(PointerEventData eventData) { }

        private RectTransform View => (m_Content != null ? m_Content.parent as RectTransform : null) ?? transform as RectTransform;

        /// <summary>The content's rect in the view's space, widened to the view's size (around the pivot) when smaller.</summary>
        private Rect ContentBounds(Rect view)
        {
            var r = m_Content.rect;
            var s = m_Content.localScale;
            var p = m_Content.localPosition;
            float xMin = p.x + r.x * s.x, yMin = p.y + r.y * s.y, w = r.width * s.x, h = r.height * s.y;
            var pivot = m_Content.pivot;
            if (w < view.width) { xMin -= (view.width - w) * pivot.x; w = view.width; }
            if (h < view.height) { yMin -= (view.height - h) * pivot.y; h = view.height; }
            return new Rect(xMin, yMin, w, h);
        }

        private static float Min(Rect r, int axis) => axis == 0 ? r.min.x : r.min.y;
        private static float Size(Rect r, int axis) => axis == 0 ? r.width : r.height;

        private float GetNormalized(int axis)
        {
            if (m_Content == null) return 0f;
            var view = View.rect;
            var c = ContentBounds(view);
            float hidden = Size(c, axis) - Size(view, axis);
            if (hidden < 0.001f) return Min(view, axis) > Min(c, axis) + 0.001f ? 1f : 0f;
            return (Min(view, axis) - Min(c, axis)) / hidden;
        }

        private void SetNormalized(float value, int axis)
        {
            if (m_Content == null) return;
            var view = View.rect;
            var c = ContentBounds(view);
            float delta = Min(view, axis) - value * (Size(c, axis) - Size(view, axis)) - Min(c, axis);
            if (Mathf.Abs(delta) <= 0.01f) return;
            var p = m_Content.localPosition;
            if (axis == 0) p.x += delta; else p.y += delta;
            m_Content.localPosition = p;
        }

        /// <summary>How far the content must move on one axis so it covers the view (0 when not restricted).</summary>
        private float Offset(Rect view, Rect c, int axis)
        {
            if (m_MovementType == MovementType.Unrestricted || !(axis == 0 ? m_Horizontal : m_Vertical)) return 0f;
            float cMin = Min(c, axis), vMin = Min(view, axis), cMax = cMin + Size(c, axis), vMax = vMin + Size(view, axis);
            return cMin > vMin ? vMin - cMin : cMax < vMax ? vMax - cMax : 0f;
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            float dt = Time.deltaTime;
            var view = View.rect;
            var bounds = ContentBounds(view);
            if (!m_Horizontal) m_Velocity.x = 0f;
            if (!m_Vertical) m_Velocity.y = 0f;
            var p = m_Content.localPosition;
            float[] pos = { p.x, p.y }, vel = { m_Velocity.x, m_Velocity.y };
            bool moved = false;
            for (int axis = 0; axis < 2 && dt > 0f; axis++)
            {
                float offset = Offset(view, bounds, axis);
                if (offset == 0f && vel[axis] == 0f) continue;
                moved = true;
                // Closes a fixed share of the gap each frame, dt over elasticity capped at 1: at
                // dt 0.016 and elasticity 0.1, that is 16% of the offset. Unity's ScrollRect eases
                // back with Mathf.SmoothDamp instead.
                if (m_MovementType == MovementType.Elastic && offset != 0f)
                {
                    pos[axis] += offset * Mathf.Min(1f, dt / Mathf.Max(m_Elasticity, 1e-4f));
                    vel[axis] = 0f;
                }
                else if (m_Inertia)
                {
                    pos[axis] += vel[axis] * dt;
                    vel[axis] *= (float)Math.Pow(m_DecelerationRate, dt);
                    if (Mathf.Abs(vel[axis]) < 1f) vel[axis] = 0f;
                }
                else vel[axis] = 0f;
                if (m_MovementType == MovementType.Clamped)
                {
                    var shifted = new Rect(bounds.x + pos[0] - p.x, bounds.y + pos[1] - p.y, bounds.width, bounds.height);
                    pos[axis] += Offset(view, shifted, axis);
                }
            }
            m_Velocity = new Vector2(vel[0], vel[1]);
            if (moved) m_Content.localPosition = new Vector3(pos[0], pos[1], p.z);

            var content = ContentBounds(view);
            if (!m_HasPrev || m_Content.localPosition != m_PrevPosition || content != m_PrevContent || view != m_PrevView)
            {
                m_HasPrev = true;
                m_PrevPosition = m_Content.localPosition; m_PrevContent = content; m_PrevView = view;
                var n = normalizedPosition;
                // Only each scrollbar's value is set here, while Unity's ScrollRect also sets the
                // bar's size to the visible share of the content.
                if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.Set(n.x, false);
                if (m_VerticalScrollbar != null) m_VerticalScrollbar.Set(n.y, false);
                m_OnValueChanged.Invoke(n);
            }
        }

        private void OnHorizontalBar(float v) => SetNormalized(v, 0);
        private void OnVerticalBar(float v) => SetNormalized(v, 1);

        private void Link()
        {
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.AddListener(OnHorizontalBar);
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.AddListener(OnVerticalBar);
        }

        private void Unlink()
        {
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.RemoveListener(OnHorizontalBar);
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.RemoveListener(OnVerticalBar);
        }

        protected override void Awake()
        {
            base.Awake();
            if (m_Content != null) return;
            m_Content = new GameObject("Content").AddComponent<RectTransform>();
            m_Content.SetParent(transform, false);
            var own = ((RectTransform)transform).rect;
            m_Content.sizeDelta = new Vector2(own.width, own.height);
            m_Content.anchoredPosition = Vector2.zero;
        }

        protected override void OnEnable() { base.OnEnable(); Unlink(); Link(); }
        protected override void OnDisable() { Unlink(); m_Velocity = Vector2.zero; base.OnDisable(); }
    }
}
