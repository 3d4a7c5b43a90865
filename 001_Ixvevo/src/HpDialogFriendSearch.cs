
/*
 * Friend search dialog. It shows the player's own user id with a button that copies it to the
 * clipboard, and searches for a user by a typed numeric id. A successful search stores the result
 * for the producer screen and switches to that screen; a null result just closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogFriendSearch : MonoBehaviour
{
    private const string c_LOG_HEADER = "[HpScreenFriendListScrollListItem] ";

    /// <summary>
    /// ダイアログの参照
    /// </summary>
    [SerializeField]
    private HpDialog            thisDialog;

    /// <summary>
    /// ユーザID(表記)の参照
    /// </summary>
    [SerializeField]
    private Text                textPlayerID;

    /// <summary>
    /// ユーザID(検索)の参照
    /// </summary>
    [SerializeField]
    private HpInputText         inputText;

    /// <summary>
    /// 「IDコピー」ボタンの参照
    /// </summary>
    [SerializeField]
    private HpButtonEX          buttonCopyID;

    /// <summary>
    /// 「検索」ボタンの参照
    /// </summary>
    [SerializeField]
    private HpButtonEX          buttonSearch;

    /// <summary>
    /// 閉じるボタンの参照
    /// </summary>
    [SerializeField]
    private HpButtonEX          buttonClose;

    /// <summary>
    /// 自分のユーザID
    /// </summary>
    private uint                mbrUserID;

    #region UnityFunction
    void Start()
    {
        this.Init();
    }

    void Update()
    {
        
    }

    private void Init()
    {
        CheckInitObjects();

        this.buttonCopyID.OnClickUp(this.CbCopyID);
        this.buttonSearch.OnClickUp(this.CbSearchFriend);
        this.buttonClose.OnClickUp(this.CbClose);

        // Read once here; both the label and the copy button use this stored value.
        this.mbrUserID          = HpDef.GetUserID();
        this.textPlayerID.text  = this.mbrUserID.ToString();
    }

    private void CheckInitObjects()
    {

    }
    #endregion UnityFunction

    #region Callback

    /// <summary>
    /// 「IDコピー」ボタン処理
    /// </summary>
    private void CbCopyID()
    {
        // The copy is confirmed to the player with a message window.
        HpClipboard.SetClipboard(this.mbrUserID.ToString());
        HpDialogMessageWindow.SetCodes("friendlist/copy_id", "friendlist/copied_user_id");
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS);
    }

    /// <summary>
    /// 「検索」ボタン処理
    /// </summary>
    private void CbSearchFriend()
    {
        uint pUserID        = 0;

        // Input that is empty, non-numeric, negative or above uint.MaxValue (for example "abc" or
        // "-5") returns silently without sending a request.
        if (!uint.TryParse(this.inputText.GetText(), out pUserID))
            return;

        HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);

        HpRequestFriendSearch pReq      = new HpRequestFriendSearch();
        pReq.id                         = pUserID;

        HpAPIManager.ReqAPI<HpResponseFriendDetail>(
            HpAPIDef.eAPITYPE.USER_SEARCH,
            pRes =>
            {
                HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);

                // A null response closes the dialog and opens no screen.
                if (pRes == null)
                {
                    this.thisDialog.CloseDialog();
                    return;
                }

                // The result is stored before the screen is requested, so the producer screen can
                // read it along with FRIEND_LIST as its origin.
                HpScreenProducer.SetInputParam(pRes, HpDef.eSCREENPATHTYPE.FRIEND_LIST);

                HpUIManager.ReqScreen(
                    HpDef.eSCREENPATHTYPE.PRODUCER,
                    HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            },
            pReq);
    }

    /// <summary>
    /// 「閉じる」ボタン処理
    /// </summary>
    private void CbClose()
    {
        this.thisDialog.CloseDialog();
    }

    #endregion Callback

}
