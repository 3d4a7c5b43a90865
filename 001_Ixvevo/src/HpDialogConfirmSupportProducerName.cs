/*
 * Confirms a support-producer name before sending it to the server. A caller stores the item and
 * name through SetParamter before the dialog is created, and Start shows the name and wires the
 * buttons. Close, cancel and the back key reopen the input dialog prefilled with the same name.
 * Confirm closes this dialog, shows loading and calls the API. Success consumes one item, rebuilds
 * the item list and opens the success dialog. Name-rule errors send the user back to an empty
 * input, and a forbidden-word error shows an error window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HpDialogConfirmSupportProducerName : MonoBehaviour
{
	#region public メンバ
	// 使用するアイテム
	public static HpUserItem s_UserItem;

	public HpDialog selfDialog;

	// 応援P名
	public Text producerNameText;

	// 閉じるボタン
	public HpButtonEX closeButton;

	// 決定ボタン
	public HpButtonEX confirmButton;

	// 戻るボタン
	public HpButtonEX cancelButton;
	#endregion

	//! prefab生成時に渡される文字列
	public static string s_ProducerName = string.Empty;


	//============================================================
	//============================================================
	//============================================================

	// Use this for initialization
	void Start ()
	{
		ErrorCheck();

		// 応援Pの名前
		producerNameText.text = s_ProducerName;
		SetCallback();
	}

	//! prefab生成時に使用する値の設定
	public static void SetParamter( HpUserItem pUsedUserItem, string pInputProducerName )
	{
		// These fields must be set before Start reads them, and they stay set after the dialog
		// closes.
		s_ProducerName = pInputProducerName;
		s_UserItem = pUsedUserItem;
	}

	private void ErrorCheck()
	{

	}

	/// <summary>
	/// 各ボタン押下時のコールバックを設定
	/// </summary>
	private void SetCallback()
	{
		//! 決定ボタン
		confirmButton.OnClickUp( () => CbClickConfirm() );
		//! 閉じるボタン
		closeButton.OnClickUp( RequestDialogSupportProducerInputProducerName );
		//! 戻るボタン
		cancelButton.OnClickUp( RequestDialogSupportProducerInputProducerName );
		//! 端末の戻る動作
		selfDialog.OnBackKeyPressed( RequestDialogSupportProducerInputProducerName );
	}

	/// <summary>
	/// 応援Pの名前の入力操作を行う為のダイアログを表示
	/// </summary>
	private void RequestDialogSupportProducerInputProducerName()
	{
		// 入力ダイアログ呼び出し
		HpDialogInputSupportProducerName.SetDefaultSupportProducerName( s_ProducerName );
		HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.SUPPORT_PRODUCER_INPUT_PRODUCER_NAME );
		// The input dialog is requested before this dialog closes.
		selfDialog.CloseDialog();
	}

	private void CbClickConfirm()
	{
		HpLoadingManager.ShowLoading( HpLoadingManager.eLOADTYPE.DIALOG );

		// リクエストを作成
		HpRequestConfirmSupportProducer request = new HpRequestConfirmSupportProducer();
		request.name = s_ProducerName;
		// The request is built from static state, so s_UserItem must be set before confirming.
		request.item_id = s_UserItem.itemId;

		// The dialog closes before the API answers. For that reason the callbacks below use only
		// static fields and managers.
		selfDialog.CloseDialog();

		// API送信
		CbRequestApplySupportProducer(
			request
			, CbOnSuccess
			, CbErrorConfirmSupportProducerName
		);
	}

	/// <summary>
	///  応援Pの名前登録
	/// </summary>
	private void CbRequestApplySupportProducer( HpRequestConfirmSupportProducer pRequestData, Action<HpResponseConfirmSupportProducer> pSuccessCallback, Func<HpAPIError, bool> pErrorCallback )
	{
		HpAPIManager.ReqAPI<HpResponseConfirmSupportProducer>(
			HpAPIDef.eAPITYPE.CONFIRM_SUPPORT_PRODUCER
			, pSuccessCallback
			, pRequestData
			, pErrorCallback
		);
	}

	private void CbOnSuccess( HpResponseConfirmSupportProducer pRes )
	{
		// 応援Pに登録した名前を共通パラメータに設定
		HpDialogSuccessSupportProducerName.SetParam( s_ProducerName );

		HpLoadingManager.HideLoading( HpLoadingManager.eLOADTYPE.DIALOG );

		// アイテム消費
		HpUserData.GetUserItems().ReduceItem( s_UserItem.itemId , 1, true ) ;
		// リストを再構築する
		HpScreenItemList.I.ResetScrollList( HpDef.eITEM_CATEGORY.ALL );

		// 登録度確認ダイアログ遷移
		HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.SUPPORT_PRODUCER_SUCCESS_INPUT_PRODUCER_NAME ) ;
	}

	private bool CbErrorConfirmSupportProducerName( HpAPIError pError )
	{
		HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
		// キーワードチェック
		if( pError.errorCode == (int)HpAPIError.CODE.INVALID_SUPPORTPRODUCER_NAME || pError.errorCode == (int)HpAPIError.CODE.INCLUDE_KEVWORD_FILTER_TEXT )
		{
			// 入力ダイアログの初期表示名を空にする
			HpDialogInputSupportProducerName.SetDefaultSupportProducerName( string.Empty );
			HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.SUPPORT_PRODUCER_INPUT_PRODUCER_NAME );
			return true;
		}
		// 禁止ワードチェック
		else if( pError.errorCode == (int)HpAPIError.CODE.FORBIDDEN_FILTER_TEXT )
		{
			// 問題のワードをエラーメッセージに設定
			HpLoadingManager.InternalPause();
			HpDialogErrorMessageWindow.SetTexts( pError.message );
			// The only button returns to the item list screen. The back key does nothing, so the
			// window can be left only through that button.
			HpDialogCommonWindowBase.AddButton( false, "common/cancel_button", () =>
				{
					HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.ITEM_LIST, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
				}
			);

			// 端末の戻るボタン
			HpDialogCommonWindowBase.SetOnPressBackKey( () =>
			{
				// do nothing.
			});

			HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.ERROR_MESSAGE_WINDOW, null, false );
			return true;
		}
		return false;
	}
}
