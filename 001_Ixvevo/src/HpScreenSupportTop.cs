using System;

using UnityEngine;

public class HpScreenSupportTop : MonoBehaviour
{
    private const string c_BIRTHDAY_DATA_KEY        = "User_Birthday";		// 誕生日ローカルデータキー

    public HpButtonEX frequentlyQuestions           = null;
    public HpButtonEX questions         	        = null;
    public HpButtonEX termsOfService				= null;
    public HpButtonEX copyRight						= null;

    public HpButtonEX confirmSetAge                 = null;
    public Transform headerParent                   = null;
    
    /// <summary>
    /// DateTime.MinValue stands for no stored birthday, both here and in the isSet check in Start.
    /// </summary>
    private DateTime mbrBirthday                    = DateTime.MinValue;

    void OnDestroy()
    {
        HpUIAudioPlayer.StopVoice();
        HpUIAudioPlayer.UnloadSupporterVoice();
    }

    void Start()
    {
        ErrorCheck();

        // -------------------------------------

        HpUIScreenTitle.Load(this.headerParent, "support/title", cbBack, HpDef.eSCREEN_TITLE_TYPE.STANDARD);
        HpGlobalMenu.Load(this.transform);

        // -------------------------------------
        // 再生準備が整ったらボイスを再生
        HpUIAudioPlayer.RequestSupporterVoice(() =>
        {
            //  呼出時存在したオブジェクトが存在しなくなっていたら何もしない
            if (this.gameObject != null)
            {
                HpUIAudioPlayer.PlaySupporterVoice(HpAcbManager.eSUPPORTER_VOICE_CUE_ID.SUPPORTER_SUPPORT);
            }
        }, this.gameObject.name);

        // -------------------------------------
        frequentlyQuestions.OnClickUp(cbReqDialogFrequentlyQuestions);
        questions.OnClickUp(cbReqDialogQuestions);
        termsOfService.OnClickUp(cbReqTermsOfService);
        copyRight.OnClickUp(cbReqCopyRight);

        // -------------------------------------
        string birthday = HpLocalDataManager.Get<string>(c_BIRTHDAY_DATA_KEY);
        // An empty stored string maps to MinValue. Any other text goes through DateTime.Parse,
        // which throws if the text is not a date it can parse.
        mbrBirthday     = birthday != string.Empty ? DateTime.Parse(birthday) : DateTime.MinValue;
        var isSet       = mbrBirthday != DateTime.MinValue;
        // The button is enabled only when a birthday exists, and SwitchToggle shows the same
        // state. With no birthday, both are false.
        confirmSetAge.enabled = isSet;
        confirmSetAge.SwitchToggle(isSet);
        confirmSetAge.OnClickUp(cbOnClickUpConfirmSetAgeButton);
    }

    // エラーチェック
    private void ErrorCheck()
    {
    }

    private void cbReqDialogFrequentlyQuestions()
    {
        HpDialogMessageWindow.SetCodes("title/faq", "support/frequently_question_detail");
        HpDialogCommonWindowBase.AddButton(true, "common/ok_button", delegate ()
        {
            string url = HpLocalizeManager.GetMessage("support/frequently_question_link_google_play").message;
            Application.OpenURL(url);
            HpDialogCommonWindowBase.Close();
        });
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);
    }

    private void cbReqDialogQuestions()
    {
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.QUESTION);
    }

    private void cbReqTermsOfService()
    {
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.TERMS_OF_SERVICE);
    }
    private void cbReqCopyRight()
    {
        copyRight.enabled = false;
        HpDef.ReqCopyRight(delegate ()
        {
            copyRight.enabled = true;
        } );
        
    }

    private void cbBack()
    {
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MENU, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    private void cbOnClickUpConfirmSetAgeButton()
    {
        // Passes the birthday read in Start, so a value saved after Start is not picked up until
        // the screen starts again.
        HpDialogPurchaseAgeInputConfirm.SetParameter(mbrBirthday, false, null);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.PURCHASE_AGE_INPUT_CONFIRM);
    }
}
