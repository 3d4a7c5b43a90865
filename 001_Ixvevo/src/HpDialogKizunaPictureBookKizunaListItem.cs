/*
 * Fills one reusable row of a scrolling bond list with the bond set at the row's current index,
 * read from the HpDialogKizunaPictureBookKizunaList singleton. The row subscribes to its scroll
 * item's index-change event in Awake and unsubscribes in OnDestroy. Each time the scroller moves
 * the row to another index, the level, experience gauge, backgrounds, names, icons and selection
 * frame are redrawn. A click reports the current index back to the list, which owns the selection
 * state that this row only reads.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HpDialogKizunaPictureBookKizunaListItem : MonoBehaviour
{
    #region Property

    [SerializeField]
    [Header("ScrollItem")]
    private HpScrollItemFast scrollItem;
    [Header("Button")]
    [SerializeField]
    private HpButtonEX thisButton;
    [SerializeField]
    [Header("Text")]
    private Text kizunaLevelText;
    [SerializeField]
    private Text kizunaExpText;
    [SerializeField]
    private Text leftCharaName;
    [SerializeField]
    private Text rightCharaName;
    [SerializeField]
    [Header("UIGauge")]
    private HpUIGauge kizunaExpGauge;
    [Header("RectTransform")]
    [SerializeField]
    private RectTransform leftCharaIconParent;
    [SerializeField]
    private RectTransform rightCharaIconParent;
    [SerializeField]
    [Header("Image")]
    private Image defaultBackground;
    [SerializeField]
    private Image kizunaMaxBackground;
    [SerializeField]
    private Image frameSelected;
    /// <summary>
    /// Bond set last drawn by this row; it is replaced on every index change.
    /// </summary>
    private HpKizunaSet mbrKizunaSet;

    private HpMasterCharacter mbrCharacter1;
    private HpMasterCharacter mbrCharacter2;

    /// <summary>
    /// Icons are created on first draw and then reused. The stored key ids let a reused row skip
    /// SetCharaData when the same character is shown again, and -1 means no character has been
    /// drawn yet.
    /// </summary>
    private HpCharaIcon mbrMainCharaIcon;
    private HpCharaIcon mbrSubCharaIcon;
    private long mbrMainCharaId = -1;
    private long mbrSubCharaId = -1;
    #endregion Property

    #region MonoBehaviour
    void Awake()
    {
        scrollItem.cb_OnItemIndexChanged += CbItemIndexChanged;
    }

    void OnDestroy()
    {
        scrollItem.cb_OnItemIndexChanged -= CbItemIndexChanged;
    }

    void Start()
    {
        ErrorCheck();

        thisButton.OnClickUp(() => { CbOnClick(); });

        // Draws the starting index once; later indexes arrive through CbItemIndexChanged.
        UpdateItemKizunaSet(scrollItem.itemIndex);
    }
    #endregion MonoBehaviour

    #region Instance method
    private void UpdateItemKizunaSet(int sItemIndex)
    {
        // Looks up the set for the scroll item's current index and redraws the whole row from it.
        mbrKizunaSet = HpDialogKizunaPictureBookKizunaList.I.GetKizunaSet(scrollItem.itemIndex);

        ApplyKizunaSetToUI(mbrKizunaSet);
    }

    private void ApplyKizunaSetToUI(HpKizunaSet pKizunaSet)
    {
        HpUserKizuna tUserKizuna = pKizunaSet.GetUserData();

        int tLevelUpExp = tUserKizuna.CalcLevelUpExp();
        int tCurrentExp = tUserKizuna.CalcCurrentExp();

        kizunaLevelText.text = String.Format("{0}/{1}", tUserKizuna.GetLevel(), tUserKizuna.CalcMaxLevel());
        // A level-up requirement of zero marks the bond as maxed, and taking this branch also
        // keeps the gauge from dividing by zero.
        bool tIsKizunaMax = tLevelUpExp == 0;
        if (tIsKizunaMax)
        {
            kizunaExpGauge.UpdateGauge(1);
            kizunaExpText.text = HpLocalizeManager.GetMessage("common/max").message;
        }
        else
        {
            // For example, 30 of 120 exp fills the gauge to 0.25 and shows "30/120".
            kizunaExpGauge.UpdateGauge((float)tCurrentExp / (float)tLevelUpExp);
            kizunaExpText.text = String.Format("{0}/{1}", tCurrentExp, tLevelUpExp);
        }

        defaultBackground.enabled = !tIsKizunaMax;
        kizunaMaxBackground.enabled = tIsKizunaMax;

        mbrCharacter1 = pKizunaSet.GetMainCharacter();
        mbrCharacter2 = pKizunaSet.GetSubCharacter();

        leftCharaName.text = mbrCharacter1.name;
        rightCharaName.text = mbrCharacter2.name;

        // On first draw the icon is instantiated under its parent; afterwards its data is only
        // reapplied when the character's key id differs from the one last shown.
        if (mbrMainCharaIcon == null)
        {
            mbrMainCharaIcon = HpCharaIcon.LoadCharaIcon(leftCharaIconParent);
            mbrMainCharaIcon.SetCharaData(mbrCharacter1);
            mbrMainCharaId = mbrCharacter1.keyId;
        }
        else if (mbrCharacter1.keyId != mbrMainCharaId)
        {
            mbrMainCharaIcon.SetCharaData(mbrCharacter1);
            mbrMainCharaId = mbrCharacter1.keyId;
        }

        if (mbrSubCharaIcon == null)
        {
            mbrSubCharaIcon = HpCharaIcon.LoadCharaIcon(rightCharaIconParent);
            mbrSubCharaIcon.SetCharaData(mbrCharacter2);
            mbrSubCharaId = mbrCharacter2.keyId;
        }
        else if (mbrCharacter2.keyId != mbrSubCharaId)
        {
            mbrSubCharaIcon.SetCharaData(mbrCharacter2);
            mbrSubCharaId = mbrCharacter2.keyId;
        }

        // Selection is recomputed on every redraw because the row may now show a different set
        // from the selected one.
        frameSelected.enabled = HpDialogKizunaPictureBookKizunaList.I.IsSelectedKizunaSet(pKizunaSet);
    }

    /// <summary> ビューボタンクリック時のハンドラメソッド </summary>

    private void CbOnClick()
    {
        HpDialogKizunaPictureBookKizunaList.I.SelectKizunaItem(scrollItem.itemIndex);
    }

    private void CbItemIndexChanged(int sItemIndex)
    {
        UpdateItemKizunaSet(sItemIndex);
    }
    #endregion Instance method

    #region UiMethod
    #endregion UiMethod

    #region CallBackMethod
    #endregion CallBackMethod

    #region Util method

    // エラーチェック
    void ErrorCheck()
    {
    }
    #endregion Util method
}
