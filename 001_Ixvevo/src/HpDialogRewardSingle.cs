/*
 * Notifies the player of a single reward with its thumbnail, name and quantity. SetInputParam
 * stores the item and the close callback. Awake registers a loading step that loads the thumbnail
 * and ends loading in its callback. Start sets the label and plays a sound effect at pop-up end.
 * It also keeps touchObj active only from pop-up end until pop-down begins, and passes the close
 * callback to pop-down end.
 */
using UnityEngine;

/**
 * @file		: HpDialogRewardSingle.cs
 * @brief		: 通知ダイアログクラス
 */
public class HpDialogRewardSingle : MonoBehaviour
{
	//
	// * 外部設定パラメータ
	//
	static int s_ITEM_ID = -1;
	/// <summary>
	/// Defaults of -1 and an empty type apply when SetInputParam was never called.
	/// </summary>
	static string s_ITEM_TYPE = string.Empty;
	static int s_QUANITY;
	static System.Action s_CB_CLOSE;
	
	//
	// * メンバ変数 (Inspector更新)
	//
	public HpDialog		selfDialog;
    public Transform	itemParent;
	public UnityEngine.UI.Text V_REWARD_NAME;
	public HpButtonEX closeButton;


	// タップされた
	public GameObject	touchObj;

	//
	// * 関数
	//
	//=============================
	// 生成
	//=============================
	void Awake ( ) {
		HpLoadingManager.SetLoadingProcessOnAwake( () => {
			HpItemThumbnail.Load( itemParent, s_ITEM_ID, s_ITEM_TYPE, () => {
				HpLoadingManager.EndLoading();
			} );
		},
        true
		);
	}
	
	//=============================
	// 初期化
	//=============================
	void Start ()
	{
		ErrorCheck();

		// The localized format takes {0} as the item name and {1} as the quantity.
		string message = HpLocalizeManager.GetMessage( "common/item_count" ).message;
		var title = HpDef.GetItemName( s_ITEM_ID, s_ITEM_TYPE );
		V_REWARD_NAME.text = string.Format( message, title, s_QUANITY.ToString() );

		// ダイアログが開閉完了した際に再生するSEを設定
		selfDialog.SetOnPopUpEnd( () => {
			HpUIAudioPlayer.PlayAnimationSe( HpAcbManager.eANIMATION_SE_CUE_ID.SE_ANI_LOGB_03 );
			// Enables touchObj only after the open animation ends.
			touchObj.SetActive( true );
		});
		selfDialog.SetOnPopDownEnter( () => {
			// Disables it again as soon as closing starts.
			touchObj.SetActive( false );
		});
		// s_CB_CLOSE is passed as is and may be null.
		selfDialog.SetOnPopDownEnd( s_CB_CLOSE );

		// 閉じるボタン
		closeButton.OnClickUp( selfDialog.CloseDialog );
	}

	//
	// * 外部設定用の関数
	//
	public static void SetInputParam( int sItemId, string pItemType, int sQuanity, System.Action cbClose ) {
		s_ITEM_ID = sItemId;
		s_ITEM_TYPE = pItemType;
		s_QUANITY = sQuanity;
		s_CB_CLOSE = cbClose;
	}


	//
	// * private
	//     
	void ErrorCheck()
	{
	
	}
}
