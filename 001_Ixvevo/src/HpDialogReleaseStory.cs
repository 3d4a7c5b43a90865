/*
 * Shows a confirmation dialog for unlocking a story drama by spending a release item. Callers set
 * the static parameters through one of the two SetInputParam overloads before the dialog opens,
 * and Start reads them once. Start picks the item and the required count, fills the texts, and
 * then either wires the OK button or shows the shortage message. OK sends a RELEASE_DRAMAS
 * request. Its response refreshes the user's item quantities, queues the success callback to run
 * when the dialog finishes closing, and closes the dialog. OnDestroy clears every static, so one
 * opening's parameters do not leak into the next.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System;

public class HpDialogReleaseStory : MonoBehaviour
{
	//
	// * ダイアログ画面を開くときは、staticなパラメータを任意の値で設定してからRequestDialogすること。
	//
	private static System.Action s_cbOnSuccess;
	/// <summary>
	/// The drama to unlock; Start and cbOnClickedOKButton both read it.
	/// </summary>
	private static HpMasterDrama s_releaseDrama = null;
	/// <summary>
	/// Sets only the drama and the callback. The event fields keep whatever they currently hold,
	/// which is null after a previous instance's OnDestroy.
	/// </summary>
	public static void SetInputParam(HpMasterDrama mstDrama, System.Action cbOnSuccess)
	{
		s_releaseDrama = mstDrama;
		s_cbOnSuccess = cbOnSuccess;
	}
	
	private static HpItemDramaEvent s_ItemDramaEvent;
	private static HpExtraDrama s_ExtraDrama;
	
	/// <summary>
	/// Overload for event stories. A non-null resItemDramaEvent lets Start replace the default
	/// item, count and message while resExtraDrama's end time has not passed.
	/// </summary>
	public static void SetInputParam(HpMasterDrama mstDrama, System.Action cbOnSuccess, HpItemDramaEvent resItemDramaEvent, HpExtraDrama resExtraDrama)
	{
		s_releaseDrama = mstDrama;
		s_cbOnSuccess = cbOnSuccess;
		s_ItemDramaEvent = resItemDramaEvent;
		s_ExtraDrama = resExtraDrama;
	}

	public HpDialog dialog;
	public HpButtonEX buttonClose;
	public HpButtonEX buttonOK;
	public Text textInformation;
	public Text textItemName;
	public Text textItemNumBefore;
	public Text textItemNumAfter;
	public Text textShotage;
	public Image imageItemThumbnail;
	public Image imageNumArrow;

	// シナリオ解放アイテムの取得
	HpMasterItems mbrMasterReleaseItem;

	//
	// 初期化
	//
	void Start()
	{		
		//
		// 解放アイテムの情報を取得
		//
		int sReleaseItemId = 20000;
		// Default count from the drama master, used unless the event branch below replaces it.
		int requiringItemCount = s_releaseDrama.requiringItemCount;

		//
		// メッセージ設定
		//
		string pMessage = HpLocalizeManager.GetMessage("story/confirm_release_story").message;
		
		// イベントストーリの場合
		if (s_ItemDramaEvent != null) {
			// The event values apply only while the current client time is at or before endAt.
			// After that the default item id and the generic confirmation message stay in effect.
			if (s_ExtraDrama.endAt >= HpDef.GetCurrentClientTime()) {
				sReleaseItemId = s_ItemDramaEvent.itemId;
				requiringItemCount = s_ItemDramaEvent.requiringItemCount;
				// This event format string is used at the string.Format call below, with {0} as
				// the item name and {1} as the required count.
				pMessage = s_ItemDramaEvent.releaseDialogMessageFormat;
			}
		}

		// シナリオ解放アイテムの取得
		mbrMasterReleaseItem = HpMasterManager.GetMasterItems()
									.Where(item => item.Value.keyId == sReleaseItemId)
									.FirstOrDefault() .Value;
		
		// 解放素材の所持数
		int sQuantity = HpUserData.GetUserItems().GetItemQuantity(sReleaseItemId);

		// サムネイルに使用する画像を取得
		mbrMasterReleaseItem.GetSpriteIcon((Sprite sprite) => {
			if (imageItemThumbnail != null) {
				imageItemThumbnail.sprite = sprite;
			}
		});
		
		// The same placeholders apply whichever message was chosen: {0} is the item name and {1}
		// is requiringItemCount.
		textInformation.text = string.Format(pMessage, mbrMasterReleaseItem.name, 
													   requiringItemCount);
		
		textItemName.text = mbrMasterReleaseItem.name;
		textItemNumBefore.text = sQuantity.ToString();

		// Close is wired in every case, while OK is wired only when the user holds enough items.
		buttonClose.OnClickUp ( cbOnClickedCloseButton );
		
		// 解放素材数が必要数以上なら解放可能
		if (sQuantity >= requiringItemCount)
		{
			// Example: holding 5 with 3 required shows 2 after release and enables OK. Holding 2
			// takes the else branch instead.
			textItemNumAfter.text = (sQuantity - requiringItemCount).ToString();
	        buttonOK.OnClickUp(cbOnClickedOKButton);
		}
		// Not enough
		else
		{
			// The shortage layout hides OK, the after-count and the arrow, and shows the shortage
			// text formatted with the item name.
			buttonOK.gameObject.SetActive(false);
			textItemNumAfter.gameObject.SetActive(false);
			imageNumArrow.gameObject.SetActive(false);
			textShotage.gameObject.SetActive(true);
			textShotage.text = string.Format(HpLocalizeManager.GetMessage("story/not_enough_item").message, mbrMasterReleaseItem.name);
		}
	}
    
	//
	// 
	//
	void OnDestroy ( )
	{
		// Clearing every static on destroy means the next opening must call SetInputParam again.
		s_releaseDrama	= null;
		s_cbOnSuccess	= null;

		s_ItemDramaEvent = null;
		s_ExtraDrama = null;
	}
	
	//
	// 閉じるボタン
	//
	private void cbOnClickedCloseButton()
	{
		dialog.CloseDialog();
	}
    
	//
	// OKボタン
	//
	private void cbOnClickedOKButton()
	{
		// The loading overlay stays up during the request and is hidden in the success callback,
		// after the close is requested.
		HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);

		HpRequestReleaseDramas reqParam = new HpRequestReleaseDramas();
		// The request carries the release item's SearchID and exactly one drama id.
		reqParam.itemId = mbrMasterReleaseItem.SearchID();
		reqParam.dramaIds.Add( (int)s_releaseDrama.keyId );

		HpAPIManager.ReqAPI<HpResponseReleaseDramas>( HpAPIDef.eAPITYPE.RELEASE_DRAMAS,
													  (HpResponseReleaseDramas res) => {

														  // ユーザーがもっているアイテムを再取得
														  var userItems = new List<HpUserItem>();
														  // Rebuilds the local item list from the response and
														  // passes it to Update with true.
														  for ( var i = 0; i < res.user.items.Count; i ++ ) {
															  userItems.Add( new HpUserItem( res.user.items[i] ) );
														  }
														  HpUserData.GetUserItems().Update( userItems, true );
														  

														  if( s_cbOnSuccess != null ) {
															  // The success callback is attached to pop-down end,
															  // so it runs once the close finishes rather than
															  // before CloseDialog.
															  dialog.SetOnPopDownEnd( s_cbOnSuccess );
														  }

														  dialog.CloseDialog();

														  HpLoadingManager.HideLoading( HpLoadingManager.eLOADTYPE.DIALOG );

													  },
													  reqParam,
													  cbErrorResponse );
	}
	
	//
	//
	//
	private bool cbErrorResponse( HpAPIError error )
	{
		// Only the FORCE_RELOAD_SCREEN action is handled here. It shows the error window, whose OK
		// button re-requests the current screen, and returns true. Any other action returns false
		// to HpAPIManager.
		if( error.action == "FORCE_RELOAD_SCREEN" ) {
			HpDialogErrorMessageWindow.SetTexts( error.message );
			HpDialogErrorMessageWindow.AddButton( false,
												  "common/ok_button",
												  () => {
													  var screenPathType = HpUIManager.GetCurrentScreenPathType();
													  HpUIManager.ReqScreen( screenPathType, HpLoadingManager.eLOADTYPE.SCREEN_SHORT );
												  });
			// The empty handler makes the back key do nothing while this error window is open.
			HpDialogErrorMessageWindow.SetOnPressBackKey( () => {} );
			HpUIManager.ReqDialog( HpDef.eDIALOGPATHTYPE.ERROR_MESSAGE_WINDOW );
			
			return true;
		}

		return false;
	}
}
