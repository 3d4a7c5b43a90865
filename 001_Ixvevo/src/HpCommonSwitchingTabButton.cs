/*
 * Builds one tab button. Initialize parents it, binds the click callback, sets the label and
 * activates it. SetUI applies a sprite, optionally mirrored, a text color, and an outline color
 * that goes to every Outline on the label.
 */
using UnityEngine;
using UnityEngine.UI;

/* ボタンのパラメーター */
public class HpCommonSwitchingTabButtonParam
{
	public RectTransform	pParent;
	public string			pButtonText;
	public System.Action	pOnClicked;

	public HpCommonSwitchingTabButtonParam( RectTransform pParent, string pButtonText, System.Action pOnClicked )
	{
		this.pParent		= pParent;
		this.pButtonText	= pButtonText;
		this.pOnClicked		= pOnClicked;
	}
}

/* 切り替えタブの１ボタン */
public class HpCommonSwitchingTabButton : MonoBehaviour
{
	[SerializeField]
	private HpButtonEX	theButton;		// 属するボタン
	[SerializeField]
	private Image		buttonImage;	// ボタンの画像
	[SerializeField]
	private Text		theText;		// ボタンのテキスト

	private Outline[]	mbrTextOutlines;

	private void Awake()
	{
		// Outlines are cached once in Awake. Outline components added later are not recolored by
		// SetUI.
		mbrTextOutlines = theText.GetComponents<Outline>();
	}

	/* ボタンの初期化 */
	public void Initialize( HpCommonSwitchingTabButtonParam pParam )
	{
		transform.SetParent( pParam.pParent, false );
		theButton.OnClickUp( pParam.pOnClicked );
		theText.text = pParam.pButtonText;

		// Activates the clone whatever the active state of the template it was copied from.
		gameObject.SetActive( true );
	}

	/* ボタンの外見を切替える */
	public void SetUI( Sprite pSprite, bool bDoFlip, Color pTextColor, Color pOutlineColor )
	{
		buttonImage.sprite							= pSprite;
		// A -180° Y rotation mirrors the image horizontally, so a left-end sprite can also serve
		// the right end.
		buttonImage.transform.localRotation			= Quaternion.Euler( 0f, bDoFlip ? -180 : 0, 0f );
		theText.color								= pTextColor;
		for( int buf = 0; buf < mbrTextOutlines.Length; ++buf )
		{
			mbrTextOutlines[buf].effectColor	= pOutlineColor;
		}
	}
}
