/*
 * Hosts a kizuna list built from a character id and an optional deck, which SetInputParam stores
 * in static fields before the dialog opens. Start instantiates the list and wires closing. Until
 * the pop-up animation ends, Update resets the scroll position every frame. OnDestroy clears both
 * inputs so that the next open starts from defaults.
 */
using UnityEngine;

public class HpDialogKizunaList : MonoBehaviour
{
	//----------------------------------------
	// 静的
	//----------------------------------------
	private	static int	s_sCharacterID = 0;
				 
	//	データ受け渡し：試験のデッキ
	private static HpUserDeck s_pUserDeck;
				 
	//----------------------------------------
	// パブリック変数
	//----------------------------------------
	public HpDialog thisDialog;
	public HpButtonEX	closeButton;
	public Transform kizunaListParent;

	//----------------------------------------
	// プライベート変数
	//----------------------------------------
	// 絆リスト
	HpKizunaList mbrKizunaList;
	/// <summary>
	/// Stays false until the pop-up end callback, which keeps Update's per-frame scroll reset
	/// active during the opening animation.
	/// </summary>
	bool mbrIsPopUpEnd = false;


	//----------------------------------------
	// Unity関数
	//----------------------------------------

	public void OnDestroy()
	{
		s_sCharacterID = 0;

		//	入力情報クリア
		s_pUserDeck = null;
	}

	//=============================
	/*!	初期化 */
	//=============================
	public void Start()
	{
		//	KizunaListの生成
		mbrKizunaList = HpKizunaList.Instantiate(kizunaListParent, s_sCharacterID, s_pUserDeck);


		// ------------------ Public オブジェクトの Error Check ------------------
		ErrorCheckPublicObject();

		//----------------------------------------
		// 閉じるボタン
		//----------------------------------------
		closeButton.OnClickUp( () =>
		{
			thisDialog.CloseDialog();
		});

		//	生成後にコールバック
		thisDialog.SetOnPopUpEnd(() =>
		{
			mbrKizunaList.ResetScrollPosition();
			mbrIsPopUpEnd = true;
		});
	}

	//=============================
	/*!	更新 */
	//=============================
	public void Update()
	{
		//	スクロールの位置を補正する
		if (!mbrIsPopUpEnd)
		{
			mbrKizunaList.ResetScrollPosition();
		}
	}

	//=============================
	/*!	publicオブジェクトチェック */
	//=============================
	private void ErrorCheckPublicObject()
	{
	}

	//=============================
	/*!	入力情報を格納 */
	//=============================
	public static void SetInputParam(
		int sCharacterID
		,HpUserDeck pUserDeck = null
		)
	{
		s_sCharacterID = sCharacterID;
		s_pUserDeck = pUserDeck;
    }
}
