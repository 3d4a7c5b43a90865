/*
 * Stamina consumption confirmation dialog. A caller fills HpDialogStaminaConsumptionParams and
 * passes it to SetInputParameter before the dialog is created. Awake copies the static into the
 * instance and OnDestroy clears it, so each parameter set serves one dialog. Start writes the
 * title, description and before and after stamina values, then wires the OK and close buttons.
 */
using UnityEngine;
using UnityEngine.UI;

/*
 * <summary>
 * スタミナ消費ダイアログで利用するパラメータクラス
 * </summary>
 */
public class HpDialogStaminaConsumptionParams
{
	public string              title;				/* ダイアログタイトル */
	public string              description;			/* ダイアログ説明文 */
	public int                 consumptionStamina;	/* 消費スタミナ量 */
	public System.Action       onClickUpOkBtn;		/* okボタンの挙動 */
}

/*
 * <summary>
 * ストーリー再生時に再生するストーリーが再生済みかどうかでダイアログの内容を切り替える。
 * 出し分けたい場合は以下のstatic関数で切り替えたいダイアログに渡すパラメータを再設定する。
 *   - PlayPerformance（スタミナ消費）
 * </summary>
 */
public class HpDialogStaminaConsumption : MonoBehaviour
{
	public HpDialog							thisDialog;	// ダイアログ本体
	public Text								titleText;	// ダイアログ見出し
	public Text								descriptionText;
	public Text								fromStaminaText;
	public Text								toStaminaText;
	public HpButtonEX						okBtn;
	public HpButtonEX						closeBtn;
	public static HpDialogStaminaConsumptionParams	s_INPUT_PARAMS = null;
	private HpDialogStaminaConsumptionParams		mbrInputParams;

	private void Awake()
	{
		// Copied in Awake, ahead of Start, so the parameters must be set before the dialog is
		// instantiated.
		mbrInputParams = s_INPUT_PARAMS;
	}

	private void OnDestroy()
	{
		s_INPUT_PARAMS = null;
	}

	private void Start()
	{
		ErrorCheck();
		titleText.text			= mbrInputParams.title + "確認";
		// The cost goes into a colored rich-text span before the caller's description; the
		// description is joined into the format string itself, so it must not contain unescaped
		// braces.
		descriptionText.text	= string.Format("スタミナを<color=#eb3d58ff>{0}</color>消費して"+ mbrInputParams.description,
		                                        mbrInputParams.consumptionStamina);
		int apUser				= HpUserData.GetUserDataCommon().ap;
		fromStaminaText.text	= apUser.ToString();
		// The after value is current AP minus the cost: 50 AP and a cost of 10 show 50 and 40.
		toStaminaText.text		= (apUser - mbrInputParams.consumptionStamina).ToString();

		// Ok 
		if (mbrInputParams.onClickUpOkBtn != null)
		{
			// OK is wired only when a callback is given.
			okBtn.OnClickUp(mbrInputParams.onClickUpOkBtn);
		}

		// Close
		closeBtn.OnClickUp(thisDialog.CloseDialog);
	}

	/*
	 * <summary>
	 * パラメータの登録
	 * このスクリプトを呼び出すクラスがこのスクリプトのインスタンスにアクセス出来ないため、
	 * static経由でパラメータを受け取る仕様
	 * </summary>
	 * <param name="pParams"> 見出しのタイトル・説明文などのパラメータ </param>
	 * <returns> void </returns>
	 */
	public static void SetInputParameter(HpDialogStaminaConsumptionParams pParams)
	{
		s_INPUT_PARAMS = pParams;
	}

	private void ErrorCheck()
	{
	}
}
