using UnityEngine;

/// <summary>
/// HpDialogコンポーネント用テストスクリプト.
/// 単体テスト用スクリプト.
/// 使用方法.
/// ・テスト用シーンがロードされた状態で、対象のダイアログを次のように呼び出す.
///   HpUIManager.ReqDialog("Dialog/DialogTest001");
///   すると、テスト用ダイアログが開き、閉じるを押すとダイアログが閉じます.
/// </summary>
public class HpTestDialog : MonoBehaviour 
{
	public HpButtonEX buttonClose;		// ダイアログを閉じるボタン

	/// <summary>
	/// Looked up once in Start, from this same GameObject.
	/// </summary>
	HpDialog thisDialog;

	// Use this for initialization
	public void Start () 
	{
		// コンポーネントを取得
		thisDialog = this.transform.GetComponent<HpDialog>();
		// ダイアログ表示アニメ終了時のコールバックを設定
		thisDialog.SetOnPopUpEnd(delegate {
		});
		// ダイアログを閉じるアニメ終了時のコールバックを設定
		thisDialog.SetOnPopDownEnd(delegate {
		});

		// Registered in Start, so buttonClose must be assigned in the inspector.
		buttonClose.OnClickUp(cbOnClose);
	}
	
	// Update is called once per frame
	public void Update () 
	{
		
	}

	void cbOnClose()
	{
		// Null when the GameObject has no HpDialog component, and then closing does nothing.
		if( thisDialog != null )
		{
			thisDialog.CloseDialog();
		}
	}
}
