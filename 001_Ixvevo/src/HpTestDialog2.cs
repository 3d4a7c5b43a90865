/*
 * Runs a test dialog that makes a test API call while its loading screen is up. Awake registers
 * LoadingBeforeDialog with HpLoadingManager, passing true for bCallOnlyOnce. That method sends a
 * TEST request, and the success callback ends the loading. The close button closes the HpDialog on
 * the same object.
 */
using UnityEngine;

/// <summary>
/// HpDialogコンポーネント用テストスクリプト.
/// 単体テスト用スクリプト.
/// 使用方法.
/// ・テスト用シーンがロードされた状態で、対象のダイアログを次のように呼び出す.
///   HpUIManager.ReqDialog("Dialog/DialogTest001");
///   すると、テスト用ダイアログが開き、閉じるを押すとダイアログが閉じます.
/// </summary>
public class HpTestDialog2 : MonoBehaviour 
{
	public HpButtonEX buttonClose;		// ダイアログを閉じるボタン

    public void Awake()
    {
        HpLoadingManager.SetLoadingProcessOnAwake(LoadingBeforeDialog, true);
    }

	// Use this for initialization
	public void Start () 
	{
		buttonClose.OnClickUp(cbOnClose);
	}
	
	// Update is called once per frame
	public void Update () 
	{
		
	}

	void cbOnClose()
	{
		HpDialog thisDialog = this.GetComponent<HpDialog>();
		if( thisDialog != null )
		{
			thisDialog.CloseDialog();
		}
	}

    void LoadingBeforeDialog()
    {
        HpRequestTest pRequestClass = new HpRequestTest();
        // Random.Range with int bounds excludes the upper bound, so count is either 0 or 12.
        pRequestClass.count = Random.Range(0, 2) * 12;
        pRequestClass.value = 5.5f;
        pRequestClass.test = "hello";
        HpAPIManager.ReqAPI<HpResponseTest>(HpAPIDef.eAPITYPE.TEST, cbOnReqApiSuccess, pRequestClass);
    }

    void cbOnReqApiSuccess(HpResponseTest pResponse)
    {
        string displayStr = "HpResponseTest\n";
        displayStr += "result: " + pResponse.result + "\n";

        displayStr += "feedback: " + pResponse.feedback + "\n";

        // Loading ends only here, on success, because no error callback is passed to ReqAPI.
        HpLoadingManager.EndLoading();
    }
}
