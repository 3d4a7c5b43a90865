// Stand-in for the Unity engine: UnityEngine.EventSystems (EventSystem, pointer data, raycasting). Plain replacement, not Unity's code.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// The scene's event system: the current one is the first enabled. It also does the input module's part for
    /// taps: a mouse press and release (button 0) over the same UI Button clicks it.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        private UI.Button m_Pressed;

        public static EventSystem current
        {
            get { s_Systems.RemoveAll(s => s == null); return s_Systems.Count > 0 ? s_Systems[0] : null; }
        }

        protected override void OnEnable() { base.OnEnable(); s_Systems.Add(this); }
        protected override void OnDisable() { s_Systems.Remove(this); base.OnDisable(); }

        protected virtual void Update()
        {
            if (current != this) return;
            if (Input.GetMouseButtonDown(0)) m_Pressed = ButtonUnderMouse();
            if (!Input.GetMouseButtonUp(0)) return;
            var pressed = m_Pressed;
            m_Pressed = null;
            if (pressed != null && pressed == ButtonUnderMouse())
                pressed.OnPointerClick(new PointerEventData(this) { position = Input.mousePosition });
        }

        private UI.Button ButtonUnderMouse()
        {
            var hits = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, hits);
            return hits.Count > 0 && hits[0].gameObject != null ? hits[0].gameObject.GetComponentInParent<UI.Button>() : null;
        }

        /// <summary>Every enabled raycaster's hits, front-most first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var r in BaseRaycaster.All()) r.Raycast(eventData, raycastResults);
            raycastResults.Sort((a, b) =>
            {
                if (a.sortingOrder != b.sortingOrder) return b.sortingOrder.CompareTo(a.sortingOrder);
                if (a.module == b.module && a.depth != b.depth) return b.depth.CompareTo(a.depth);
                return a.index.CompareTo(b.index);
            });
        }
    }

    public class BaseEventData
    {
        protected readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public BaseRaycaster module;
        public float index;
        public int depth;
        public int sortingOrder;
    }

    /// <summary>Base of the components that find what lies under a screen point.</summary>
    public abstract class BaseRaycaster : UIBehaviour
    {
        private static readonly List<BaseRaycaster> s_Raycasters = new List<BaseRaycaster>();

        internal static BaseRaycaster[] All() { s_Raycasters.RemoveAll(r => r == null); return s_Raycasters.ToArray(); }

        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

        protected override void OnEnable() { base.OnEnable(); s_Raycasters.Add(this); }
        protected override void OnDisable() { s_Raycasters.Remove(this); base.OnDisable(); }
    }
}
