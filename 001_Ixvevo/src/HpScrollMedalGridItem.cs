using UnityEngine;
using UnityEngine.UI;

public class HpScrollMedalGridItem : MonoBehaviour
{
    //------------------------------
    #region インスペクタ

    [SerializeField]
    private Color disableColor = new Color(0f, 0f, 0f, 0f);
    public HpScrollItemFast thisItem;
    public Image medalImage;
    public Image lockImage;
    public GameObject badge;
    public HpButtonEX button;
    public HpMedalRank medalRank;
    #endregion

    //------------------------------
    #region メンバー

    private HpMasterMedals mbrMedal;
    private Color mbrDefColor = Color.white;
    private GameObject mbrGameObject;

    private OpenMedalDialogParam mbrDialogParam;

    #endregion

    public void Initialize()
    {
        ErrorCheck();

        mbrGameObject = gameObject;

        mbrMedal = HpScreenMedalSetting.I.GetCurrentMedal(thisItem.itemIndex);

        if (mbrMedal == null)
        {
            return;
        }

        medalImage.sprite = HpScreenMedalSetting.I.GetMedalImageFromMasterMedal(mbrMedal);
        mbrDialogParam =
            new OpenMedalDialogParam(thisItem.itemIndex,
                                     HpLocalizeManager.GetMessage("medal/dialog_title").message, mbrMedal, OpenMedalDialogParam.ButtonDisplayType.DISPLAY_SELECT_BUTTON);

        if (HpScreenMedalSetting.I.CheckMedalAchieved(mbrMedal.keyId))
        {
            lockImage.enabled = false;
        }
        else
        {
            mbrDialogParam.buttonDisplayType = OpenMedalDialogParam.ButtonDisplayType.NON_BUTTON;
            mbrDialogParam.dialogName = HpLocalizeManager.GetMessage("medal/dialog_title_not_achieved").message;
            SetImageColor();
        }

        medalRank.Enable(mbrMedal.IsNumbered(), HpScreenMedalSetting.I.GetResponseMedalNum((int)mbrMedal.keyId));
        EnableBadge(HpScreenMedalSetting.I.HasConfiguredBadge(medalId: mbrMedal));

        thisItem.cb_OnItemIndexChanged += CbOnIndexChanged;

        button.OnClickUp(CbOnClickOpenDialog);
    }

    public void EnableBadge(bool activeTrue)
    {
        badge.SetActive(activeTrue);
    }

    public void SetImageColor()
    {
        medalImage.color = disableColor;
    }

    public int GetMedalId()
    {
        return (int)mbrMedal.keyId;
    }

    //------------------------------
    #region Privateメソッド

    /// <summary>
    /// エラーチェック
    /// </summary>
    private void ErrorCheck()
    {
#if UNITY_EDITOR

#endif
    }

    /// <summary>
    /// スクロールがかかった際に呼ばれる。
    /// </summary>
    /// <param name="index"></param>
    private void CbOnIndexChanged(int index)
    {
        if (index >= HpScreenMedalSetting.I.CurrentMedalCount())
        {
            mbrGameObject.SetActive(false);
            return;
        }

        if (!gameObject.activeSelf)
        {
            mbrGameObject.SetActive(true);
        }

        SetGridItem(index);
    }

    private void SetGridItem(int index)
    {
        var settings = HpScreenMedalSetting.I;

        mbrMedal = settings.GetCurrentMedal(index);
        medalImage.sprite = settings.GetMedalImageFromMasterMedal(mbrMedal);

        mbrDialogParam.medal = mbrMedal;

        if (settings.HasArchivedMedal(medalId: mbrMedal.keyId))
        {
            mbrDialogParam.buttonDisplayType = OpenMedalDialogParam.ButtonDisplayType.DISPLAY_SELECT_BUTTON;
            mbrDialogParam.dialogName = HpLocalizeManager.GetMessage("medal/title").message;
            lockImage.enabled = false;
            medalImage.color = mbrDefColor;
        }
        else
        {
            mbrDialogParam.buttonDisplayType = OpenMedalDialogParam.ButtonDisplayType.NON_BUTTON;
            mbrDialogParam.dialogName = HpLocalizeManager.GetMessage("medal/dialog_title_not_achieved").message;
            lockImage.enabled = true;
            medalImage.color = disableColor;
        }

        medalRank.Enable(mbrMedal.IsNumbered(), settings.GetResponseMedalNum((int)mbrMedal.keyId));
        EnableBadge(HpScreenMedalSetting.I.HasConfiguredBadge(medalId: mbrMedal));
    }

    /// <summary>
    /// 「メダルボタン」ボタン。
    /// </summary>
    private void CbOnClickOpenDialog()
    {
        if (thisItem.IsMoved())
        {
            return;
        }

        HpDialogMedalSetting.SetInputParam(mbrDialogParam);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MEDAL_SETTING);
    }

    #endregion
}
