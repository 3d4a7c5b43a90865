/*
 * Runs a test screen that fakes a two-second load. Awake registers LoadingBeforeScreen with
 * bCallOnlyOnce false and turns on the progress display, and the button returns to ScreenTest001.
 */
using UnityEngine;

/// <summary>
/// HpScreenコンポーネント用テストスクリプト.
/// 単体テスト用スクリプト.
/// 使用方法.
/// ・テスト用シーンがロードされた状態で、対象のスクリーンを次のように呼び出す.
///   HpUIManager.ReqScreen("Screen/ScreenTest002");
/// </summary>
public class HpTestScreen2 : MonoBehaviour 
{
	public HpButtonEX buttonGoto;		// スクリーン001へ遷移用ボタン
	public HpAnimPlayer animPlayer;

    float loadCounter;

    public void Awake()
    {
        HpLoadingManager.SetLoadingProcessOnAwake(LoadingBeforeScreen, false);
        HpLoadingManager.ShowProgress(true);
    }

	// Use this for initialization
	public void Start () 
	{
		buttonGoto.OnClickUp(GoToOtherScreen);
		animPlayer.PlayAll();
	}
	
	// Update is called once per frame
	public void Update () 
	{
		
	}

    void GoToOtherScreen()
    {
        HpUIManager.ReqScreen("Screen/ScreenTest001");
    }

    void LoadingBeforeScreen()
    {
        float maxCounter = 2.0f;

        // Each call adds the frame time and reports it against 2 seconds. At 60 fps that is about
        // 120 calls before EndLoading runs. The counter is a field and is never reset.
        loadCounter += Time.deltaTime;
        loadCounter = Mathf.Min(loadCounter, maxCounter);
        HpLoadingManager.SetProgress(loadCounter, maxCounter);

        if (loadCounter >= maxCounter)
        {
            loadCounter = maxCounter;
            HpLoadingManager.EndLoading();
        }
    }
}
