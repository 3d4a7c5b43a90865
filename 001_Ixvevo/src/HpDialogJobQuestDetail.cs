using UnityEngine;

/// <summary>
/// HpDialogJobQuestDetail
/// </summary>
public class HpDialogJobQuestDetail : MonoBehaviour {
  [SerializeField] private HpDialog thisDialog; // ダイアログ
  [SerializeField] private HpButton buttonClose;  // 閉じるボタン

  // Use this for initialization
  void Start () {
    Init();
	}
	
	// Update is called once per frame
	public void Update () {
		
	}

  //初期化関数
  public void Init() {
    // 閉じるボタン
    buttonClose.OnClickUp(CbClose);
  }

  // 閉じるボタンのコールバック
  public void CbClose() {
    thisDialog.CloseDialog();
  }
}
