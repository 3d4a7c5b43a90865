/*
 * Lets the player view one medal and place it in, or remove it from, one of two medal slots. The
 * caller stores an OpenMedalDialogParam through SetInputParam before Start, which reads it to
 * choose the visible button tab, to dim and lock the image when no buttons are offered, and to
 * fill the texts and rank. Slot state lives in the HpScreenMedalSetting singleton. The buttons
 * change that state locally first, then RequestSetMedal sends both slot ids to the server and
 * closes the dialog on success.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogMedalSetting : MonoBehaviour
{
    //=========================================
    //	Serialize variable.
    //=========================================
    public static OpenMedalDialogParam s_InputParam = null;
    public HpDialog thisDialog;
    public Text title;
    public Text medalName;
    public Text discription;
    public Text achieveCondition;
    public Image medalImage;
    public Image lockImage;
    public HpButtonEX closeButton;
    public GameObject nonSelectButtonTab;
    public GameObject unSelectButtonTab;
    public GameObject selectButtonTab;
    public HpButtonEX unSelectButton;
    public HpButtonEX setMedal1Button;
    public HpButtonEX setMedal2Button;
    public Image medal1ButtonBlock;
    public Image medal2ButtonBlock;
    [SerializeField]
    private Color disableColor = new Color(0, 0, 0, 0);
    public HpMedalRank medalRank;

    /// <summary>
    /// Slot index (0 or 1) that already holds this medal, or -1 when it is in neither slot.
    /// </summary>
    private int mbrConfiguredMedalIndex = -1;


    public static void SetInputParam(OpenMedalDialogParam param)
    {
        s_InputParam = param;
    }
    void Start()
    {
        ErrorCheck();
        SetCallBackActions();
        EnableButton();
        EnableButtonTab();
        EnableMedalImage();
	SetText();
        medalImage.sprite = HpScreenMedalSetting.I.GetMedalImageFromMasterMedal(s_InputParam.medal);
    }
    //ボタンの設定
    private void EnableButton()
    {
        mbrConfiguredMedalIndex = HpScreenMedalSetting.I.CheckMedalIsConfigured(s_InputParam.medal.keyId);
        // When the medal already occupies a slot, only that slot's button is turned off and
        // covered by its block image; the other slot's button is left as it is.
        if (mbrConfiguredMedalIndex != -1)
        {
            if (mbrConfiguredMedalIndex == 0)
            {
                setMedal1Button.enabled = false;
                medal1ButtonBlock.enabled = true;
            }
            else if (mbrConfiguredMedalIndex == 1)
            {
                setMedal2Button.enabled = false;
                medal2ButtonBlock.enabled = true;
            }
        }
        else
        {
            setMedal1Button.enabled = true;
            setMedal2Button.enabled = true;
            medal1ButtonBlock.enabled = false;
            medal2ButtonBlock.enabled = false;
        }
    }
    //ボタンタブの表示設定
    private void EnableButtonTab()
    {
        nonSelectButtonTab.gameObject.SetActive(OpenMedalDialogParam.ButtonDisplayType.NON_BUTTON == s_InputParam.buttonDisplayType);
        unSelectButtonTab.gameObject.SetActive(OpenMedalDialogParam.ButtonDisplayType.DISPLAY_UNSELECT_BUTTON == s_InputParam.buttonDisplayType);
        selectButtonTab.gameObject.SetActive(OpenMedalDialogParam.ButtonDisplayType.DISPLAY_SELECT_BUTTON == s_InputParam.buttonDisplayType);
    }
    //メダル画像の設定
    private void EnableMedalImage()
    {
        // With no buttons the medal is shown as locked: its image is tinted with disableColor and
        // the lock image is turned on.
        if (OpenMedalDialogParam.ButtonDisplayType.NON_BUTTON == s_InputParam.buttonDisplayType)
        {
            medalImage.color = disableColor;
            lockImage.enabled = true;
        }
    }

    private void SetText()
    {
        title.text = s_InputParam.dialogName;
        discription.text = s_InputParam.medal.releaseConditionText;
        medalName.text = s_InputParam.medal.title;
        // Categories 0 and 1 each pick a condition text; any other category leaves the
        // achieveCondition text unchanged.
        if(s_InputParam.medal.category == 0)
        {
            achieveCondition.text = HpLocalizeManager.GetMessage("medal/regular_achieve_condition").message;
        }
        else if (s_InputParam.medal.category == 1)
        {
            achieveCondition.text = HpLocalizeManager.GetMessage("medal/timelimit_achieve_condition").message;
        }
        medalRank.Enable(s_InputParam.medal.IsNumbered(), HpScreenMedalSetting.I.GetResponseMedalNum((int)s_InputParam.medal.keyId));
    }

    void ErrorCheck()
    {
    }
    void SetCallBackActions()
    {
        unSelectButton.OnClickUp(CbUnSelectButtonClick);
        setMedal1Button.OnClickUp(()=> { CbSelectButtonClick(0);});
        setMedal2Button.OnClickUp(()=> { CbSelectButtonClick(1); });
        closeButton.OnClickUp(thisDialog.CloseDialog);
        thisDialog.OnBackKeyPressed(thisDialog.CloseDialog);
    }
    /// <summary>
    /// メダルを選択処理
    /// </summary>
    private void CbSelectButtonClick(int buttonIndex)
    {
        // A medal sits in at most one slot, so its old slot is cleared before it goes into the
        // clicked one. For example, moving it from slot 0 to slot 1 unselects 0 and then selects
        // 1.
        if(mbrConfiguredMedalIndex != -1)
        {
            HpScreenMedalSetting.I.UnSelectMedal(mbrConfiguredMedalIndex);
        }
        HpScreenMedalSetting.I.SelectMedal((int)s_InputParam.medal.keyId, buttonIndex);
        RequestSetMedal();
    }
    /// <summary>
    /// メダル設定解除処理
    /// </summary>
    private void CbUnSelectButtonClick()
    {
        HpScreenMedalSetting.I.UnSelectMedal(s_InputParam.configuredMedalSelectIndex);
        RequestSetMedal();
    }

    /// <summary>
    /// The request carries both slots taken from the singleton's configuredMedals, so the local
    /// selection must be updated before this call.
    /// </summary>
    private void RequestSetMedal()
    {
        HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
        HpRequestSetUserMedals tRequest = new HpRequestSetUserMedals();
        tRequest.medalIds = new int[2];
        tRequest.medalIds[0] = HpScreenMedalSetting.I.configuredMedals[0].medalId;
        tRequest.medalIds[1] = HpScreenMedalSetting.I.configuredMedals[1].medalId;
        // Only the success callback hides the loading overlay and closes the dialog.
        HpAPIManager.ReqAPI<HpResponseSetUserMedal>(HpAPIDef.eAPITYPE.SET_USER_MEDAL,
            (response) => 
            {
                HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
                thisDialog.CloseDialog();
            },tRequest, CbOnError, null
            );
    }
    private bool CbOnError(HpAPIError error)
    {
        // Only the TITLE action is handled here. The error window gets an OK button that requests
        // the current screen, the back key is given an empty action, the title screen is
        // requested, and true marks the error handled; any other action returns false.
        if(error.action == "TITLE")
        {
            HpDialogErrorMessageWindow.SetTexts(error.message);
            HpDialogCommonWindowBase.AddButton(false, "common/ok_button", () =>
            {
                HpDef.eSCREENPATHTYPE tTargetScreenType = HpUIManager.GetCurrentScreenPathType();
                HpUIManager.ReqScreen(tTargetScreenType, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            });
            HpDialogCommonWindowBase.SetOnPressBackKey(() => { });
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.TITLE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            return true;
        }
        return false;
    }
}
