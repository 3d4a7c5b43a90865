using System;
using System.Collections.Generic;
using System.Linq;


using UnityEngine;
using UnityEngine.UI;

public class HpDialogFriendRequestDetail : MonoBehaviour 
{
    #region Inspector
    public HpDialog dialog;

    public Text producerNameText;
    public Text producerLevelText;
    public Text producerCommentText;
    public Text deckNameText;

    public Text deckSwitchButtonText;

    public Image imgFrame;
    public Image imgFrameTab;
    public Image imgFrameTabInner;
    public Image imgFrameIcon;

    /// <summary>
    /// Slots here line up by index with medalRank and s_friendInfo.configuredMedals; medalRank
    /// needs an entry for every slot that holds a medal.
    /// </summary>
    public List<Image> medalImageList = new List<Image>();
    /// <summary>
    /// This list and the two sprite lists below are indexed by (int)mbrDeckType, so each needs at
    /// least two entries: index 0 for MYDESK and 1 for SAIKO_LIVE.
    /// </summary>
    public List<Color> frameColorList = new List<Color>();
    public List<Sprite> frameTabSpriteList = new List<Sprite>();
    public List<Sprite> frameIconSpriteList = new List<Sprite>();

    public HpButtonEX closeButton;
    public HpButtonEX deckSwitchButton;
    public HpButtonEX friendRequestButton;

    public HpSimpleList idolList;

    /// <summary>
    /// 現在表示しているデッキタイプ
    /// </summary>
    eDECK_TYPE mbrDeckType = eDECK_TYPE.MYDESK;

    /// <summary>
    /// 記念メダルのRank表示オブジェクトリスト
    /// </summary>
    public List<HpMedalRank> medalRank = new List<HpMedalRank>();

    #endregion Inspector

    #region EnumData
    /// <summary>
    /// 表示しているデッキのタイプ
    /// </summary>
    public enum eDECK_TYPE
    {
        /// <summary>
        /// フレンドのデッキ
        /// </summary>
        MYDESK          = 0,

        /// <summary>
        /// 再後ライブセット中のデッキ
        /// </summary>
        SAIKO_LIVE      = 1,
    }
    #endregion EnumData

    #region Static Variable
    /// <summary>
    /// Filled by SetParam and read in Start without a null check, so SetParam must run before the
    /// dialog starts; OnDestroy clears it.
    /// </summary>
    static HpResponseFriendDetail s_friendInfo;
    static Action s_cbOnCloseDialog;
    #endregion Static Variable

    #region Static Accessor
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; idol list items read it in their own Start, so it is
    /// only valid while this dialog exists.
    /// </summary>
    public static HpDialogFriendRequestDetail I = null;
    #endregion Static Accessor

    void Awake()
    {
        I = this;
    }
    // Use this for initialization
    void Start()
    {
        closeButton.OnClickUp(cbOnClickCloseButton);
        deckSwitchButton.OnClickUp(cbOnClickDeckSwitchButton);
        friendRequestButton.OnClickUp(cbOnClickFriendRequestButton);

        // The caller's callback runs after an ordinary close; the request button replaces it with
        // null.
        this.dialog.SetOnPopDownEnd(s_cbOnCloseDialog);

        producerNameText.text = s_friendInfo.name;
        producerLevelText.text = s_friendInfo.level.ToString();
        producerCommentText.text = s_friendInfo.comment;

        SetUnitData();
        SetMedalData();
    }

    void OnDestroy()
    {
        I = null;
        s_friendInfo = null;
        s_cbOnCloseDialog = null;
    }

    #region OnClickMethod
    /// <summary>
    /// 「閉じる」ボタンクリック時処理
    /// </summary>
    void cbOnClickCloseButton()
    {
        this.dialog.CloseDialog();
    }

    /// <summary>
    /// 「デッキ切替」ボタンクリック時処理
    /// </summary>
    void cbOnClickDeckSwitchButton()
    {
        // Toggles between the two deck types, then redraws the deck and idol list for the newly
        // selected one.
        switch (mbrDeckType)
        {
            case eDECK_TYPE.MYDESK:
                this.mbrDeckType = eDECK_TYPE.SAIKO_LIVE;
                break;
            case eDECK_TYPE.SAIKO_LIVE:
                this.mbrDeckType = eDECK_TYPE.MYDESK;
                break;
        }

        this.SetUnitData();
    }

    /// <summary>
    /// 「申請」ボタンクリック時処理
    /// </summary>
    void cbOnClickFriendRequestButton()
    {
        // The close callback is removed so that closing here does not fire it; it is passed on to
        // the result message window instead.
        this.dialog.SetOnPopDownEnd(null);
        this.dialog.CloseDialog();

        HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);

        // Copied into locals because OnDestroy nulls the statics, and the API callbacks can run
        // after this dialog has been destroyed.
        HpResponseFriendDetail pRequestedFriendInfo = s_friendInfo;
        Action pOnMessageWindowPopDown = s_cbOnCloseDialog;

        // When friendship.isRequested is set, the existing friendship is accepted by its
        // friendship id; otherwise a new request is sent with the user's id. Both paths share the
        // same response and error handlers.
        if (pRequestedFriendInfo.friendship.isRequested)
        {
            HpRequestFriendAccept pReq          = new HpRequestFriendAccept();
            pReq.friendship_id                  = pRequestedFriendInfo.friendship.id;

            HpAPIManager.ReqAPI<HpResponseFriendDetail>(
                HpAPIDef.eAPITYPE.FRIEND_ACCEPT,
                (pRes) =>
                {
                    this.cbOnFriendAPIReceived(pRes, pRequestedFriendInfo, pOnMessageWindowPopDown);
                },
                pReq,
                (pErr) =>
                {
                    return this.cbOnFriendAPIError(pErr, pOnMessageWindowPopDown);
                },
                null);
        }
        else
        {
            HpRequestFriendRequest pReq         = new HpRequestFriendRequest();
            pReq.friendId                       = pRequestedFriendInfo.id;

            HpAPIManager.ReqAPI<HpResponseFriendDetail>(
                HpAPIDef.eAPITYPE.FRIEND_REQUEST,
                (pRes) => 
                {
                    this.cbOnFriendAPIReceived(pRes, pRequestedFriendInfo, pOnMessageWindowPopDown);
                },
                pReq,
                (pErr) =>
                {
                    return this.cbOnFriendAPIError(pErr, pOnMessageWindowPopDown);
                },
                null);
        }
    }

    void cbOnFriendAPIReceived(HpResponseFriendDetail pRes, HpResponseFriendDetail pFriendInfo, System.Action onMessageWindowPopDown)
    {
        // Hides the loading overlay shown when the request was sent.
        HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);

        string pTitle       = HpLocalizeManager.GetMessage("friendrequest/dialog_title").message;
        // The friend's name comes from the captured profile, not from the response.
        string pInfo        = string.Format(HpLocalizeManager.GetMessage("friendrequest/dialog_body_request_result").message, pFriendInfo.name);

        HpDialogMessageWindow.SetTexts(pTitle, pInfo);
        // The callback is registered before the window is requested, so dismissing the result
        // message runs the caller's close callback.
        HpDialogCommonWindowBase.SetOnPopDownEnd(onMessageWindowPopDown);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);
    }

    /// <summary>
    /// Handles only errors with errorCode 0, showing the server message and returning true. For any
    /// other code it returns false and shows nothing here.
    /// </summary>
    bool cbOnFriendAPIError(HpAPIError pErr, System.Action onMessageWindowPopDown)
    {
        if (pErr.errorCode == 0)
        {
            string pTitle       = HpLocalizeManager.GetMessage("common/error").message;
            string pInfo        = pErr.message;

            HpDialogMessageWindow.SetTexts(pTitle, pInfo);
            HpDialogCommonWindowBase.SetOnPopDownEnd(onMessageWindowPopDown);
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);
            return true;
        }

        return false;
    }
    #endregion OnClickMethod

    /// <summary>
    /// ユニットドレス関連の表示情報を更新する
    /// </summary>
    void SetUnitData()
    {
        HpUserDeck pDeckInfo;

        // Any value other than MYDESK falls through to the deckFriend branch.
        switch (this.mbrDeckType)
        {
            case eDECK_TYPE.MYDESK:
            {
                pDeckInfo               = new HpUserDeck(s_friendInfo.deckMyDesk);

                // The button is labelled with the other deck, the one that pressing it will switch
                // to.
                this.deckSwitchButtonText.text = HpLocalizeManager.GetMessage("producernote/saiko_live_deck").message;
                break;
            }
            case eDECK_TYPE.SAIKO_LIVE:
            default:
            {
                pDeckInfo               = new HpUserDeck(s_friendInfo.deckFriend);

                this.deckSwitchButtonText.text = HpLocalizeManager.GetMessage("producernote/mydesk_deck").message;
                break;
            }
        }

        this.deckNameText.text      = pDeckInfo.name;
        // The enum value is used directly as a list index: MYDESK gives 0 and SAIKO_LIVE gives 1.
        this.imgFrame.color         = frameColorList[(int)this.mbrDeckType];
        this.imgFrameTab.color      = frameColorList[(int)this.mbrDeckType];
        this.imgFrameTabInner.sprite = frameTabSpriteList[(int)this.mbrDeckType];
        this.imgFrameIcon.sprite    = frameIconSpriteList[(int)this.mbrDeckType];
        // Icon sprites are shown at their own pixel size.
        this.imgFrameIcon.SetNativeSize();
        // Rebuilding the list makes every item call GetIdolCard again, so mbrDeckType must already
        // hold the new type.
        this.idolList.Create();
    }
    /// <summary>
    /// 記念メダル情報に応じて画像を更新する
    /// </summary>
    void SetMedalData()
    {
        // Each image slot shows a configured medal, or is hidden when there is no medal for that
        // index or the medal id is 0.
        for (int i = 0; i < this.medalImageList.Count; i++)
        {
            Image pMedalImage = medalImageList[i];

            if ((i < s_friendInfo.configuredMedals.Count())
                && (s_friendInfo.configuredMedals[i].id != 0))
            {
                // Linear search of the medal master data by keyId; the result is null when the id
                // is not found.
                var pMedal = HpMasterManager.GetMasterData<HpMasterMedals>().Values.FirstOrDefault(
                    (medal) => medal.keyId == s_friendInfo.configuredMedals[i].id);

                // A medal id missing from master data is treated as not numbered.
                medalRank[i].Enable(pMedal != null && pMedal.IsNumbered(), s_friendInfo.configuredMedals[i].num);

                if (pMedal != null)
                {
                    // The sprite is assigned whenever it finishes loading. continue skips the hide
                    // step below, so the slot stays visible while it loads.
                    pMedal.GetSpriteAsync(
                        (pSprite) =>
                        {
                            pMedalImage.sprite = pSprite;
                        });
                    continue;
                }
            }

            // Reached for empty slots, id 0, or an id that has no master entry.
            pMedalImage.gameObject.SetActive(false);
        }
    }

    #region Getter
    /// <summary>
    /// アイドル取得
    /// </summary>
    /// <param name="sIndex"></param>
    /// <returns></returns>
    public HpUserCard GetIdolCard(int sIndex)
    {
        // sIndex must be a valid index into the selected deck's cards. A new HpUserCard is built
        // on every call.
        switch (this.mbrDeckType)
        {
            case eDECK_TYPE.MYDESK:
                return new HpUserCard(s_friendInfo.deckMyDesk.cards[sIndex], null);
            default:
                return new HpUserCard(s_friendInfo.deckFriend.cards[sIndex], null);
        }
    }

    /// <summary>
    /// 表示しているデッキが「MyDesk」設定のデッキかを判定
    /// </summary>
    /// <returns></returns>
    public bool CheckDisplayingMyDeskDeck()
    {
        // List items use this to choose their face icon options.
        return this.mbrDeckType == eDECK_TYPE.MYDESK;
    }
    #endregion Getter

    /// <summary>
    /// 「フレンドに申請」ダイアログの表示情報を設定する
    /// </summary>
    public static void SetParam(HpResponseFriendDetail pFriendInfo, Action cbOnCloseDialog)
    {
        // Must be called before the dialog is instantiated, because Start reads both values.
        s_friendInfo = pFriendInfo;
        s_cbOnCloseDialog = cbOnCloseDialog;
    }
}
