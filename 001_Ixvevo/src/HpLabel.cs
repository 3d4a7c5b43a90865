/*
 * Builds a colored label from a prefab. Create loads and instantiates it under a parent.
 * Initialize sets the background color, size, title and font size, and gives every Outline on the
 * text object the matching outline color. An eLABEL_COLOR value is used directly as an index into
 * the color list, so the enum order and the list order must match. Initialize reads the outline
 * array cached in Awake, so it must run after Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HpLabel : MonoBehaviour
{
	public class HpLabelHexColor
	{
		public string labelHexColor = string.Empty;
		public string outlineHexColor = string.Empty;

		public HpLabelHexColor(string pLabelHexColor, string pOutlineHexColor)
		{
			this.labelHexColor = pLabelHexColor;
			this.outlineHexColor = pOutlineHexColor;
		}
	}
	
	/// <summary>
	/// Five entries, one per eLABEL_COLOR value in the same order; a color value outside 0–4 throws
	/// when indexed.
	/// </summary>
	private readonly List<HpLabelHexColor> s_LABEL_COLOR_LIST = new List<HpLabelHexColor>()
	{
		new HpLabelHexColor("#82B4B7FF", "#397782FF"),
		new HpLabelHexColor("#FD4772FF", "#CE1944FF"),
		new HpLabelHexColor("#219CFBFF", "#006ADDFF"),
		new HpLabelHexColor("#FDAE47FF", "#DA7C01FF"),
		new HpLabelHexColor("#606060FF", "#333333FF"),
	};

	// Prefabへのパス
	private const string c_PREFAB_PATH = "Prefab/Label";
	
	public RectTransform	thisTransform;
	public Image			labelImage;
	public Text				labelTitle;
	public GameObject		textObj;

	private Outline[]		mbrTitleOutline;

	public enum eLABEL_COLOR
	{
		COMMON,
		RED,
		BLUE,
		YELLOW,
		GRAY,
	};

	// This is for screen wanna use it.
	[System.Serializable]
	public class HpLabelParameter
	{
		public Transform	parent;
		public Font			font;
		public eLABEL_COLOR	labelColor;
		public Vector2		sizeDelta	= new Vector2();
		public int			fontSize	= 20;
	}

	void Awake()
	{
		// Only Outline components on textObj are collected; an outline placed on another object is
		// not recolored.
		this.mbrTitleOutline = this.textObj.GetComponents<Outline>();
	}

	void Start ()
	{
		this.ErrorCheck();
	}

	public static HpLabel Create(Transform pParent)
	{
		var aPrefab	= HpResourceManager.LoadResource<GameObject>(c_PREFAB_PATH);
		var aComp	= HpDef.Create<HpLabel>(aPrefab, pParent, true);

		return aComp;
	}

	/// <summary>
	/// Overload for screens holding an HpLabelParameter: it creates the label under the parameter's
	/// parent, initializes it, then sets its font.
	/// </summary>
	public static HpLabel Create(string pTitle, HpLabelParameter pParameter)
	{
		var instLabel	= Create(pParameter.parent);

		instLabel.Initialize(pTitle, pParameter.labelColor, pParameter.sizeDelta, pParameter.fontSize);

		instLabel.SetFont(pParameter.font);
		return instLabel;
	}

	public void Initialize(string pTitle, eLABEL_COLOR eLabelColor, Vector2 pSizeDelta, int sFontSize)
	{
		this.labelImage.color			= HpDef.CreateColorFromHtmlString(this.s_LABEL_COLOR_LIST[(int)eLabelColor].labelHexColor);
		this.thisTransform.sizeDelta	= pSizeDelta;
		this.labelTitle.text			= pTitle;
		this.labelTitle.fontSize		= sFontSize;

		for(var i = 0; i < this.mbrTitleOutline.Length; ++i) {
			this.mbrTitleOutline[i].effectColor	= HpDef.CreateColorFromHtmlString(this.s_LABEL_COLOR_LIST[(int)eLabelColor].outlineHexColor);
		}
	}

	public void SetFont(Font pFont)
	{
		this.labelTitle.font	= pFont;
	}

	private void ErrorCheck()
	{
	}
}
