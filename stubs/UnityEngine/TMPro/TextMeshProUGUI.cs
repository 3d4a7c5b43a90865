// Stand-in for the TextMesh Pro package: TMP_Text and TextMeshProUGUI. Plain replacement, not the package's code.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>A TextMesh Pro label: holds its text, size and font material; draws nothing.</summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected Material m_fontMaterial;

        public virtual string text
        {
            get => m_text;
            set { value ??= ""; if (m_text != value) { m_text = value; SetVerticesDirty(); } }
        }

        public float fontSize { get => m_fontSize; set { m_fontSize = value; SetVerticesDirty(); } }
        public virtual Material fontMaterial { get => m_fontMaterial; set { m_fontMaterial = value; SetVerticesDirty(); } }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
