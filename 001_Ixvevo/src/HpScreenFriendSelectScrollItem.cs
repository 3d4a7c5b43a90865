/*
 * A scroll row in the friend select list that shows one friend or guest with a class badge, last
 * login time and face icon. Rows are reused: Start subscribes to the scroll item's index change,
 * and cbItemIndexChanged refills the row through SetItem when the index really changes. SetItem
 * gets its data through HpScreenFriendSelect.I.SetListItem, which calls back into SetFriendSet.
 * Each frame the row copies the screen's fade value into two canvas groups. Tapping the row or
 * icon selects the friend, and holding the icon opens the idol detail dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HpScreenFriendSelectScrollItem : HpScreenFriendScrollItemBase
{

    protected new const string c_LOG_HEADER = "[HpScreenFriendSelectScrollItem] ";

    [SerializeField]
    protected Text textLastLogin;

    [SerializeField]
    private GameObject objClassFriend;

    [SerializeField]
    private GameObject objClassHelper;

    [SerializeField]
    private Transform faceIconParent;
    [SerializeField]
    private CanvasGroup fadeGroup1;
    [SerializeField]
    private CanvasGroup fadeGroup2;


    private HpFriendDataSet mbrFriendSet;
    /// <summary>
    /// Starts at -1, which no valid index equals, so the first index change always refreshes the
    /// row.
    /// </summary>
    private int mbrBeforeItemIndex = -1;


    protected override void Start()
    {
        base.Start();
        ((HpScrollItemFast)this.scrollItem).cb_OnItemIndexChanged += cbItemIndexChanged;
    }

    void Update()
    {
        // While the screen's fade runs, group 1 takes the value and group 2 its complement; at
        // 0.25 they get 0.25 and 0.75, so one fades in as the other fades out.
        if (HpScreenFriendSelect.I.IsFadeEnd())
        {
            return;
        }

        float val = HpScreenFriendSelect.I.GetFadeValue();

        fadeGroup1.alpha = val;
        fadeGroup2.alpha = (1 - val);

    }

    private void OnDestroy()
    {
        ((HpScrollItemFast)this.scrollItem).cb_OnItemIndexChanged -= cbItemIndexChanged;
    }

    //--------------------------------------------------------------------------------
    // 初期化
    //--------------------------------------------------------------------------------
    protected override void Init()
    {
        buttonProfile.OnClickUp(CbFriendSelect);

        // SetListItem calls SetFriendSet on this row, which fills mbrFriendSet; it stays null for
        // a negative index, and the row then skips the icon.
        HpScreenFriendSelect.I.SetListItem(this.scrollItem.itemIndex, this);

        if (mbrFriendSet == null)
        {
            return;
        }

        HpResponseCard responseCard = mbrFriendSet.pFriendInfo.centerCard;

        int nCardID = responseCard.cardId;

        Dictionary<int, HpMasterCard> data = HpMasterManager.GetMasterDataCard();

        if (!data.ContainsKey(nCardID))
        {
            return;
        }

        // The face icon is created here. SetItem reuses it, and creates it only for a row whose
        // Init returned early.
        mbrFaceIcon = HpFaceIcon.LoadFaceIconXS(faceIconParent);
		mbrFaceIcon.SetCardData(new HpUserCard(responseCard), false, false, null);
        mbrFaceIcon.SetClickUp(CbFriendSelect);
        mbrFaceIcon.SetHold(CbOpenDialogIdleDetail);
        mbrFaceIcon.SetConditionIcon(mbrFriendSet.eCondition);

        // Starts fully on group 1, matching the fade's starting value of 1.
        fadeGroup1.alpha = 1;
        fadeGroup2.alpha = 0;

    }

    //--------------------------------------------------------------------------------
    // アイテムクラスの表示切替
    // eClass： 表示するアイテムクラス
    //--------------------------------------------------------------------------------
    private void SetFriendClass(HpDef.eSAIKO_LIVE_GUEST_CLASS eClass)
    {
        // Any class other than FRIEND or GUEST leaves both badges as they were.
        switch (eClass)
        {
            case HpDef.eSAIKO_LIVE_GUEST_CLASS.FRIEND:
                objClassFriend.SetActive(true);
                objClassHelper.SetActive(false);
                break;

            case HpDef.eSAIKO_LIVE_GUEST_CLASS.GUEST:
                objClassFriend.SetActive(false);
                objClassHelper.SetActive(true);
                break;
        }

    }

    /// <summary>
    /// Called on reuse for a new index. It refreshes the icon's data, creating the icon only if
    /// the row has none yet.
    /// </summary>
    private void SetItem(int itemIndex)
    {

        HpScreenFriendSelect.I.SetListItem(itemIndex, this);

        if (mbrFriendSet == null)
        {
            return;
        }

        HpResponseCard responseCard = mbrFriendSet.pFriendInfo.centerCard;

        int nCardID = responseCard.cardId;

        Dictionary<int, HpMasterCard> data = HpMasterManager.GetMasterDataCard();

        if (!data.ContainsKey(nCardID))
        {
            return;
        }

        // Click and hold handlers are attached only when the icon is created, so a reused icon
        // keeps the ones it already has.
        if (mbrFaceIcon == null)
        {
            mbrFaceIcon = HpFaceIcon.LoadFaceIconXS(faceIconParent);
            mbrFaceIcon.SetClickUp(CbFriendSelect);
            mbrFaceIcon.SetHold(CbOpenDialogIdleDetail);
        }

		mbrFaceIcon.SetCardData(new HpUserCard(responseCard), false, false, null);
        mbrFaceIcon.SetConditionIcon(mbrFriendSet.eCondition);
    }

    // フレンドデータのセットアップ
    public void SetFriendSet(HpFriendDataSet pFriendSet)
    {
        mbrFriendSet = pFriendSet;

        // Sets the class badge, the shared friend info from the base class and the last login
        // text; the face icon is handled by Init and SetItem.
        SetFriendClass(pFriendSet.eClass);

        base.SetFriendInfo(pFriendSet.pFriendInfo);

        textLastLogin.text = CreateDateString(pFriendSet.pFriendInfo.lastLoginedAt);


    }


    //--------------------------------------------------------------------------------
    // フレンド選択ボタン押下時のコールバック
    //--------------------------------------------------------------------------------
    private void CbFriendSelect()
    {
        // A tap that ends a scroll drag is ignored, so scrolling does not select a friend.
        if (this.scrollItem.IsMoved())
        {
            // スクロール移動中だった
            return;
        }

        HpUIAudioPlayer.PlaySe(
                HpAcbManager.eSE_CUE_ID.UI_PUSH_004,
                false,
                false,
                0f,
                HpAnimPlayer.eEASETYPE.EASE_OUT,
                1
            );

        HpScreenFriendSelect.I.CbFriendSelect(mbrFriendSet);

    }

    private void CbOpenDialogIdleDetail()
    {
        // The detail dialog is shown for the friend's center character with its action button
        // hidden.
        HpIdolDetalDialogState state = new HpIdolDetalDialogState
        {
            userCharacter = mbrFriendSet.pUserCharacter,
            isActionButtonVisiable = false,
            doReqDetail = false
        };

        HpDialogIdolDetail.SetInputParam(mbrFaceIcon,state,true);

        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.DECK_EDIT_CHARA_DETAIL);
    }

    #region ScrollListBage
    // リストアイテムのセットアップ
    public void cbItemIndexChanged(int itemIndex)
    {
        // Skips the refresh when the index is unchanged, so the icon is not reloaded for the same
        // entry.
        if(!(itemIndex == mbrBeforeItemIndex))
        {
            SetItem(itemIndex);
            mbrBeforeItemIndex = itemIndex;
        }
    }
    #endregion
}
