using UnityEngine;

/// <summary>
/// HpScreenコンポーネント用テストスクリプト.
/// 単体テスト用スクリプト.
/// 使用方法.
/// ・テスト用シーンがロードされた状態で、対象のスクリーンを次のように呼び出す.
///   HpUIManager.ReqScreen("Screen/ScreenTest001");
/// </summary>
public class HpTestScreen : MonoBehaviour 
{
	public HpButtonEX buttonDialog;		// ダイアログ表示用ボタン
	public HpButtonEX buttonDialog2;	// ダイアログ2表示用ボタン
	public HpButtonEX buttonGoto;		// スクリーン002へ遷移用ボタン

	// Use this for initialization
	public void Start () 
	{
		// Each button opens its target by the resource path given in the handlers below.
		buttonDialog.OnClickUp(CallDialog);
		buttonDialog2.OnClickUp(CallDialog002);
		buttonGoto.OnClickUp(GoToOtherScreen);
	}
	
	// Update is called once per frame
	public void Update () 
	{
		
	}

	void GoToOtherScreen()
	{
		// Test screen 002 requests test screen 001, so the two screens switch back and forth.
		HpUIManager.ReqScreen( "Screen/ScreenTest002" );
	}
	void CallDialog()
	{
		HpUIManager.ReqDialog("Dialog/DialogTest001");
	}
	void CallDialog002()
	{
		HpUIManager.ReqDialog("Dialog/DialogTest002");
	}
}
