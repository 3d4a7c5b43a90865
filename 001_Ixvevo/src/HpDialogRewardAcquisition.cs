using UnityEngine;

/**
 * @file		: HpDialogRewardAcquisition.cs
 * @brief		: 素材入手ダイアログクラス
 */
public class HpDialogRewardAcquisition : MonoBehaviour
{
	//
	// * メンバ変数 (Inspector更新)
	//
	public HpDialog selfDialog;
	public HpButtonEX toPresentBtn;
	public HpButtonEX closeBtn;
	public UnityEngine.UI.Image rewardThumbnail;
	public UnityEngine.UI.Text V_REWARD_NAME;
	
	//
	// * プライベートメンバ変数
	//
	Sprite mbrThumbnailReward;
	/// <summary>
	/// Starts as an empty string, so the name label shows nothing if SetParameter was never called.
	/// </summary>
	string mbrRewardName = string.Empty;



	//=============================
	// singleton
	//=============================
	public static HpDialogRewardAcquisition I = null;
	//=============================
	// 生成
	//=============================
	void Awake() {
		// Exposes this instance so callers can call SetParameter on it before Start.
		I = this;
	}
	//=============================
	// 破棄
	//=============================
	public void OnDestroy ( ) {
		// Clears the singleton when this dialog is destroyed.
		I = null;
	}


	//=============================
	// 初期化
	//=============================
	void Start ()
	{
		ErrorCheck();
		
		// 素材サムネイルアイコン表示
		rewardThumbnail.sprite = mbrThumbnailReward;
		
		// 素材名表示
		V_REWARD_NAME.text = mbrRewardName;
		
		// 「贈り物する」ボタン
		toPresentBtn.OnClickUp( () => {
		});
		
		// 「閉じる」ボタン
		closeBtn.OnClickUp( () => {
			selfDialog.CloseDialog();
		});
	}
	
	//=============================
	// 更新
	//=============================
	void Update ()
	{

	}


	//
	// * public
	//
	public void SetParameter( Sprite pRewardSprite, string pRewardName )
	{
	    // Values set after Start are not shown, because Start reads them only once.
	    mbrThumbnailReward = pRewardSprite;
	    mbrRewardName = pRewardName;
	}

	// - - - - - - - - - - - - - - - - - - - -
	// * private
	
	void ErrorCheck()
	{
	
	}
}
