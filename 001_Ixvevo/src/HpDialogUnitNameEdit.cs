/*
 * Edits a deck unit's name. The OK button is enabled only while the input is non-empty and differs
 * from the value it held when Start ran. Pressing OK sends the name through HpScreenDeckEdit.I
 * under a loading modal. On success the returned name is written to the matching user deck and the
 * dialog closes; on error the modal is hidden and, for two specific error codes, the input is
 * cleared.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogUnitNameEdit : MonoBehaviour
{
	//----------------------------------------
	// 静的
	//----------------------------------------
	public static HpDialogUnitNameEdit I = null;

	//----------------------------------------
	// パブリック変数
	//----------------------------------------
	public HpButtonEX okButton = null;
	public HpButtonEX closeButton = null;
	public HpInputText inputText;
	public Text subText;

	//----------------------------------------
	// プライベート変数
	//----------------------------------------
	private HpDialog mbrThisDialogComponent = null;

	private string mbrInitialValue;

	//----------------------------------------
	// Unity関数
	//----------------------------------------
	public void Awake()
	{
		I = this;
	}

	public void OnDestroy()
	{
		I = null;
	}

	//=============================
	/*!	初期化 */
	//=============================
	public void Start()
	{
		// 自分の管理元HpDialog
		mbrThisDialogComponent = transform.GetComponent<HpDialog>();

		// ------------------ Public オブジェクトの Error Check ------------------
		ErrorCheckPublicObject();
				
		closeButton.OnClickUp(() =>
		{
			mbrThisDialogComponent.CloseDialog();
		});

		okButton.OnClickUp(cbPressOkButton);

		//-----------------------------------------
		//	文字数制限
		//-----------------------------------------
		inputText.textMaxLength = 10;
		// The hint is formatted with the same limit, so it always matches textMaxLength.
		var formatMessage = HpLocalizeManager.GetMessage("deckedit/edit_unit_name_max_text");
		subText.text =  string.Format( formatMessage.message , inputText.textMaxLength);

		// Update compares the input against this value, so a name set by SetUnitName before Start
		// counts as unchanged.
		mbrInitialValue = inputText.GetText();
	}

	//=============================
	/*!	更新 */
	//=============================
	void Update()
	{
		//	文字数が1以上かつここに入ったときの値でなかったら設定に入れる
		if (inputText.GetText().Length > 0 && !inputText.GetText().Equals(mbrInitialValue))
		{
			// Evaluated every frame. For example, with an initial 'Unit1', typing 'Unit2' enables
			// OK, while clearing the field or typing 'Unit1' again disables it.
			okButton.SwitchToggle(true);
			okButton.enabled = true;
		}
		else
		{
			okButton.SwitchToggle(false);
			okButton.enabled = false;
		}
	}

	//=============================
	/*!	publicオブジェクトチェック */
	//=============================
	private void ErrorCheckPublicObject()
	{
	}

	public void SetUnitName(string pUnitName)
	{
		inputText.SetText(pUnitName);
	}

	private void cbUnitNameEditSuccess( HpResponseDeckEdit pRes )
	{
		HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);

		// Only the first deck in the response is applied; its id locates the local deck to rename.
		HpUserDeck deck = HpUserData.FindUserDeckByID(pRes.decks[0].id);
		deck.name = pRes.decks[0].name;

		mbrThisDialogComponent.CloseDialog();
	}

	//	Editに引っかからない + エラーが発生したために入力情報をクリアする目的として使用する
	private bool cbUnitNameEditError(HpAPIError pError)
	{
		HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);

		// For either of these two codes the typed name is cleared. The method returns false for
		// every error.
		if (pError.errorCode == 211201 || pError.errorCode == 211202)
		{
			inputText.SetText(string.Empty);
		}

		return false;
	}

	private void cbPressOkButton()
	{
		HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
		// The modal shown here is hidden by whichever of the two callbacks runs.
		HpScreenDeckEdit.I.RequestDeckNameEdit(inputText.GetText(), cbUnitNameEditSuccess, cbUnitNameEditError);
	}
}
