// Stand-in for the Unity engine: UnityEngine.UI Graphic, MaskableGraphic, Image, RawImage. Plain replacement, not Unity's code.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A drawable UI element: holds its colour, material and raycast flag; draws nothing.</summary>
    [RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private static readonly List<Graphic> s_Active = new List<Graphic>();

        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        internal static Graphic[] Active() { s_Active.RemoveAll(g => g == null); return s_Active.ToArray(); }

        public virtual Color color { get => m_Color; set { if (m_Color != value) { m_Color = value; SetVerticesDirty(); } } }
        public virtual Material material { get => m_Material; set { m_Material = value; SetVerticesDirty(); } }
        public virtual Texture mainTexture => null;
        internal bool RaycastTarget => m_RaycastTarget;
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => Canvas.FindFor(transform);

        /// <summary>Asks for the mesh to be rebuilt; nothing is drawn, so there is nothing to do.</summary>
        public virtual void SetVerticesDirty() { }

        /// <summary>Builds the mesh (subclasses draw their own shapes); nothing is drawn.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh) => vh.Clear();

        protected override void OnEnable() { base.OnEnable(); s_Active.Add(this); }
        protected override void OnDisable() { s_Active.Remove(this); base.OnDisable(); }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    /// <summary>Shows a sprite; holds the sprite and fill settings.</summary>
    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set { if (m_Sprite != value) { m_Sprite = value; SetVerticesDirty(); } } }
        public float fillAmount { get => m_FillAmount; set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }
        public override Texture mainTexture => m_Sprite != null ? m_Sprite.texture : null;

        /// <summary>Sizes the rect to the sprite's pixel size (kept as is when there is no sprite or it has no size).</summary>
        public virtual void SetNativeSize()
        {
            if (m_Sprite == null || rectTransform == null) return;
            var size = m_Sprite.rect.size;
            if (size.x <= 0f || size.y <= 0f) return;
            float ppu = m_Sprite.pixelsPerUnit > 0f ? m_Sprite.pixelsPerUnit / 100f : 1f;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = size / ppu;
        }
    }

    /// <summary>Shows a texture.</summary>
    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        public Texture texture { get => m_Texture; set { if (m_Texture != value) { m_Texture = value; SetVerticesDirty(); } } }
        public override Texture mainTexture => m_Texture;
    }
}
