using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 共通ボタンクラス
/// </summary>
public class HpDialogCommonButton : MonoBehaviour
{
	/// <summary>
	/// 共通ボタン追加表示アイテムのスクロールアイテムコンポーネント
	/// </summary>
	public HpScrollItem scrollItem = null;

	/// <summary>
	/// 共通ボタンのボタンEXコンポーネント
	/// </summary>
	public HpButtonEX buttonEX = null;

	/// <summary>
	/// ボタンのテキスト
	/// </summary>
	public Text buttonText = null;

	/// <summary>
	/// ボタンの表示データ
	/// </summary>
	private HpDialogCommonButtonData mbrButtonData = null;

	/// <summary>
	/// ボタン文字の縁取り
	/// </summary>
	private Outline[] mbrButtonTextOutlines;

	/// <summary>
	/// オレンジボタンの文字アウトラインの色
	/// </summary>
	private const string c_outlineColorRed = "#aa5563";

	/// <summary>
	/// 青ボタンの文字アウトラインの色
	/// </summary>
	private const string c_outlineColorBlue = "#288589";

	/// <summary>
	/// 初期化処理です。
	/// </summary>
	private void Start()
	{
		// Read in Start, because SetButtonData may run only after Instantiate and before the first
		// frame.
		mbrButtonTextOutlines = buttonText.gameObject.GetComponents<Outline>();

		// ボタンのテキストの設定
		buttonText.text = mbrButtonData.buttonText;

		// ボタンの色を設定
		this.SetTextOutlineColor(this.mbrButtonData.isBlue);
		// isBlue drives the outline color, the sound cue and the toggle state together.
		this.buttonEX.SwitchToggle(this.mbrButtonData.isBlue);

		// ボタンのイベント設定
		buttonEX.OnClickUp(mbrButtonData.buttonCallback);
	}

	/// <summary>
	/// ボタン表示、遷移の情報を格納します。
	/// </summary>
	/// <param name="pButtonData"></param>
	public void SetButtonData(HpDialogCommonButtonData pButtonData)
	{
		mbrButtonData = pButtonData;
	}

	/// <summary>
	/// ボタン文字の縁取り色と押下時の効果音を設定します。
	/// </summary>
	/// <param name="bIsBlue"></param>
	private void SetTextOutlineColor(bool bIsBlue)
	{
		// The blue button uses cue UI_PUSH_004 and the other color uses UI_PUSH_001.
		string l_sColorCode = string.Empty; // 縁取り色(Blue、Red)のカラーコード

		if (bIsBlue)
		{
			// 青ボタンの場合
			l_sColorCode = c_outlineColorBlue;
			buttonEX.CueId = HpAcbManager.eSE_CUE_ID.UI_PUSH_004;
		}
		else
		{
			// 赤ボタンの場合
			l_sColorCode = c_outlineColorRed;
			buttonEX.CueId = HpAcbManager.eSE_CUE_ID.UI_PUSH_001;
		}

		Color l_outlineColor;   // 縁取りの色
		// カラーコードから色へ変換
		if (ColorUtility.TryParseHtmlString(l_sColorCode, out l_outlineColor))
		{
			// ボタンに対象の色を設定
			for (int l_iOutlineIndex = 0; l_iOutlineIndex < mbrButtonTextOutlines.Length; l_iOutlineIndex++)
			{
				mbrButtonTextOutlines[l_iOutlineIndex].effectColor = l_outlineColor;
			}
		}
		else
		{
			// もしカラーコードから色への変換が失敗したら黒色をデフォルトでセットしておく
			for (int l_iOutlineIndex = 0; l_iOutlineIndex < mbrButtonTextOutlines.Length; l_iOutlineIndex++)
			{
				// If the color string cannot be parsed, every outline gets half-transparent black.
				mbrButtonTextOutlines[l_iOutlineIndex].effectColor = new Color(0f, 0f, 0f, 0.5f);
			}
		}
	}
}
