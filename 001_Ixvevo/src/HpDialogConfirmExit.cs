/////////////////////////////////////////////////////////////////////////////////////
/// ファイル： HpDialogConfirmExit.cs
/// 作成日：2016.09.29
/// 
/// 説明：プロデュース途中に[戻る]を押した時の確認ダイアログ
/////////////////////////////////////////////////////////////////////////////////////
using UnityEngine;

/// <summary>
/// Confirmation dialog: Cancel closes it, while OK deletes the current quest through the API and,
/// once the response arrives, ends the produce and moves to My Page.
/// </summary>
public class HpDialogConfirmExit : MonoBehaviour 
{
    [SerializeField]
    private HpDialog thisDialog;	// 自分のダイアログ
    [SerializeField]
    private HpButton buttonCancel;
    [SerializeField]
    private HpButton buttonOK;

    /// <summary>
    /// Gates both buttons, which act only in NORMAL. CbExitProduce moves it to REQAPI_WAIT, the API
    /// callback moves it to RECIEVE, and Update moves it to END.
    /// </summary>
    private eSTATE mbrState         = eSTATE.NORMAL;

    public enum eSTATE
    {
        NORMAL,
        REQAPI,                     // APIリクエスト
		REQAPI_WAIT,				// APIリクエスト中
		RECIEVE,					// リクエスト受信
        END,                        // ダイアログ終了
    }

    #region MonoBehaviourMethod

	void Start () 
	{
        Init();
    }
	
	// Update is called once per frame
	public void Update () 
	{
        // The response is handled on a later frame here, and END keeps the produce from being
        // ended and the screen requested twice.
        if (mbrState == eSTATE.RECIEVE)
        {
            HpProducePartManager.EndProduce();
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            mbrState = eSTATE.END;
        }
    }

    #endregion

    #region publicmethod
    #endregion

    #region privatemethod
    public void Init()
    {
        buttonCancel.OnClickUp(CbCancel);
        buttonOK.OnClickUp(CbExitProduce);
    }

    public void CbCancel()
    {
        // 進行中はクローズ処理を無視する。
        if (mbrState != eSTATE.NORMAL)
        {
            return;
        }

        thisDialog.CloseDialog();
    }

    // プロデュース終了
    public void CbExitProduce()
    {
        // 進行中は再リクエストを無視する。
        if (mbrState != eSTATE.NORMAL)
        {
            return;
        }

        // Deletes the current quest using its event id and its DELETE API type; the state changes
        // right after sending, so further presses are ignored while waiting.
        HpRequestQuestsDelete pReq = new HpRequestQuestsDelete();
        pReq.user_id        = HpDef.GetUserID();
        pReq.eventId        = HpProducePartManager.CurrentQuest().GetEventId();
        HpAPIDef.eAPITYPE eType = HpProducePartManager.CurrentQuest().GetQuestAPIType(HpWeb.ePARAMMETHOD.DELETE);
        HpAPIManager.ReqAPI<HpResponseQuestResult>(eType, CbOnReqAPI, pReq);
        mbrState = eSTATE.REQAPI_WAIT;
    }
    
    // 受信通知
    private void CbOnReqAPI(HpResponseQuestResult pRes)
    {
        // The response contents are not inspected; any callback leads to ending the produce and
        // going to My Page.
        mbrState = eSTATE.RECIEVE;
    }
    #endregion

}
