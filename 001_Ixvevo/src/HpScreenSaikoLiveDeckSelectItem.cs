/*
 * Builds one deck entry for the saiko live deck list. It registers itself with the deck select
 * screen under its scroll item's index. SetItemData creates one face icon per card. UpdateItemData
 * reuses those icons and recomputes the totals. Both paths go through UpdateFaceIcon, which adds
 * each card's vocal, dance, visual and fan count into running sums read by the getters.
 */
using System.Collections.Generic;
using UnityEngine;

public class HpScreenSaikoLiveDeckSelectItem : MonoBehaviour
{
    private const string c_LOG_HEADER = "[HpScreenSaikoLiveDeckSelectItem] ";
    /// <summary>
    /// Scale passed to each face icon created by SetItemData.
    /// </summary>
    private const float c_FACEICON_SCALE = 0.46f;

    #region SerializedField
    [SerializeField]
    private HpScrollItem item;
    [SerializeField]
    private Transform parentGrid;
    #endregion

    #region メンバ変数
    /// <summary>
    /// Running totals filled in by UpdateFaceIcon; UpdateItemData resets them to zero first.
    /// </summary>
    private int mbrVocalSum;
    private int mbrDanceSum;
    private int mbrVisualSum;
    private int mbrFanNumSum;

    /// <summary>
    /// Icons are kept in card order, so UpdateItemData can match them to cards by index.
    /// </summary>
    private List<HpFaceIcon> mbrFaceIconList = new List<HpFaceIcon>();
    #endregion


    #region unity Function
    // Use this for initialization
    private void Start()
    {
        Init();   
    }
    #endregion

    #region Public関数

    /// <summary>
    /// 初期化
    /// </summary>
    private void Init()
    {
        CheckInitObjects();
        // Hands this item to the deck select screen under the scroll item's index, so that screen
        // can find the entry by row.
        HpScreenSaikoLiveDeckSelect.I.SetItemData(item.itemIndex, this);
    }

    /// <summary>
    /// オブジェクト初期化のチェック。
    /// </summary>
    private void CheckInitObjects()
    {
    }
    #endregion Public関数

    #region Private関数
    private void CbFaceIconClick(HpFaceIcon pFaceIcon)
    {
        // Opens the idol detail dialog for the tapped card, with the saiko-live condition shown.
        HpIdolDetalDialogState state = new HpIdolDetalDialogState();
        state.isSaikoLiveConditionVisiable = true;
        HpDialogIdolDetail.SetInputParam(pFaceIcon, state, true);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.DECK_EDIT_CHARA_DETAIL);
    }
    #endregion Private関数

    private void UpdateFaceIcon(HpFaceIcon pFaceIcon, HpUserCard pUserCard)
    {
        pFaceIcon.SetCardData(pUserCard, false, false);
        pFaceIcon.SetLimitBreakIconActive(false);

        // お互いの好感度
        HpMasterCard pMCard = pUserCard.GetMasterCard();
        // A card without master data keeps its icon but adds nothing to the totals and gets no
        // condition icon.
        if (pMCard == null)
        {
            return;
        }
        int charaId = pMCard.characterId;
        // The condition comes from the cached saiko-live data, keyed by the card's character id.
        pFaceIcon.SetConditionIcon(HpAPICacheData.GetSaikoLiveCache().GetConditionByCharaID(charaId));

        mbrVocalSum += pFaceIcon.GetVocal();
        mbrDanceSum += pFaceIcon.GetDance();
        mbrVisualSum += pFaceIcon.GetVisual();
        mbrFanNumSum += pUserCard.GetUserCharacter().fansCount;
    }

    #region 表示切り替え
    public void SetItemData(HpUserDeck pDeck)
    {
        HpUserCard[] pUserCards = pDeck.GetCards();
        for (int cardIndex = 0; cardIndex < pUserCards.Length; cardIndex++)
        {
            HpUserCard pUserCard = pUserCards[cardIndex];
            HpFaceIcon pFaceIcon = HpFaceIcon.LoadFaceIconM(parentGrid);
            pFaceIcon.SetCardData(pUserCard, false, false);
            pFaceIcon.SetKizunaButtonActive(false);
            pFaceIcon.SetScale(c_FACEICON_SCALE);
            pFaceIcon.ShowConditionIdon();
            // Each closure captures its own pFaceIcon, so a tap opens the detail for that icon's
            // card.
            pFaceIcon.SetClickUp(() =>
            {
                this.CbFaceIconClick(pFaceIcon);
            });
            pFaceIcon.SetClickUpSe(HpAcbManager.eSE_CUE_ID.UI_PUSH_001);
            pFaceIcon.SetClickUpSoundON(true);

            mbrFaceIconList.Add(pFaceIcon); // マスタではなくusercard.cardIdがほしいので保持

            UpdateFaceIcon(pFaceIcon, pUserCard);
        }
    }

    public void UpdateItemData(HpUserDeck pDeck)
    {
        mbrVocalSum = 0;
        mbrDanceSum = 0;
        mbrVisualSum = 0;
        mbrFanNumSum = 0;

        HpUserCard[] pUserCards = pDeck.GetCards();
        // Indexes mbrFaceIconList by card position, so SetItemData must have run before with at
        // least as many cards as this deck has.
        for (int cardIndex = 0; cardIndex < pUserCards.Length; cardIndex++)
        {
            HpUserCard pUserCard = pUserCards[cardIndex];

            UpdateFaceIcon(mbrFaceIconList[cardIndex], pUserCard);
        }
    }

    #endregion 表示切り替え

    #region Getter
    public int GetTotalVocal()
    {
        return mbrVocalSum;
    }

    public int GetTotalDance()
    {
        return mbrDanceSum;
    }

    public int GetTotalVisual()
    {
        return mbrVisualSum;
    }

    public int GetFanNumber()
    {
        return mbrFanNumSum;
    }
    #endregion Getter
}
