/*
 * One row of the gratuity sender list. Start loads a scaled face icon and the static labels, hooks
 * UpdateItem to the scroll item's index-change event and runs it once. UpdateItem asks the dialog
 * instance for the sender at the current index, then fills name, level, count and card icon. It
 * switches between friend and guest presentation based on the sender type. A successful friend
 * request hides the button and sets the cached type to 0, so the row shows as a friend when
 * redrawn.
 */
using UnityEngine;
using System;

public class HpDialogReceiveGratuityScrollItem : MonoBehaviour
{
    private const float c_FACE_ICON_SCALE = 0.65f;

    public HpScrollItemFast thisItem = default;

    public Transform    cardIconParent = default;
    
    public UnityEngine.UI.Text         producerNameText = default;
    public HpLabel.HpLabelParameter      friendParam = default;
    public HpLabel.HpLabelParameter      guestParam = default;
    public HpLabel.HpLabelParameter      producerLevelParam = default;
    public UnityEngine.UI.Text         producerLevelText = default;
    public HpLabel.HpLabelParameter      gratuityCountParam = default;
    public UnityEngine.UI.Text         gratuityCountText = default;

    public HpButtonEX friendRequestButton = default;

    /// <summary>
    /// Written by SetItem, which UpdateItem triggers through the dialog instance before reading it.
    /// </summary>
    private HpResponseReceiveGratuitiesSender mbrSender = null;
    private HpLabel mbrSupporterlabel = null;
    private HpFaceIcon mbrFaceIcon = default;

    void Start ()
    {
        this.ErrorCheck();

        mbrFaceIcon = HpFaceIcon.LoadFaceIconXS(this.cardIconParent);
        mbrFaceIcon.SetScale(c_FACE_ICON_SCALE);
        this.mbrSupporterlabel = HpLabel.Create(this.friendParam.parent);

        string str = HpLocalizeManager.GetMessage("common/plv").message;
        HpLabel.Create(str, this.producerLevelParam);

        string str2 = HpLocalizeManager.GetMessage("gratuity/receive_count").message;
        HpLabel.Create(str2, this.gratuityCountParam);

        friendRequestButton.OnClickUp(CbFriendRequest);

        thisItem.cb_OnItemIndexChanged += this.UpdateItem;
        // Called once here so the row is filled before any index change fires the event.
        this.UpdateItem(thisItem.itemIndex);
    }

    public void SetItem(HpResponseReceiveGratuitiesSender pSender)
    {
        mbrSender = pSender;
    }

    private void UpdateItem(int sIndex)
    {
        // This sets mbrSender for the current index; every read below depends on it running first.
        HpDialogReceiveGratuity.I.SetItem(this);

        this.producerNameText.text = this.mbrSender.name;
        this.producerLevelText.text = this.mbrSender.level.ToString();

        String str2 = HpLocalizeManager.GetMessage("common/count_with_unit").message;
        this.gratuityCountText.text = String.Format(str2, this.mbrSender.count);

        this.mbrFaceIcon.SetCardData(new HpUserCard(mbrSender.card.cardId, mbrSender.card.costumeId,
            mbrSender.card.limitBreakingsCount, mbrSender.card.isChanged));

        // Type 0 is treated as a friend: the request button is hidden and the friend label style
        // is used. Any other value gets the guest style with the request button shown.
        if (mbrSender.type == 0)
        {
            friendRequestButton.gameObject.SetActive(false);
            mbrSupporterlabel.SetFont(this.friendParam.font);
            string msg = HpLocalizeManager.GetMessage("menu/friend").message;
            mbrSupporterlabel.Initialize(msg, this.friendParam.labelColor, this.friendParam.sizeDelta, this.friendParam.fontSize);
        }
        else
        {
            friendRequestButton.gameObject.SetActive(true);
            mbrSupporterlabel.SetFont(this.guestParam.font);
            string msg = HpLocalizeManager.GetMessage("common/guest").message;
            mbrSupporterlabel.Initialize(msg, this.guestParam.labelColor, this.guestParam.sizeDelta, this.guestParam.fontSize);
        }
    }

    private void ErrorCheck()
    {
    }

    private void CbFriendRequest()
    {
        // The user ID is cast to UInt32 for the friend request API.
        HpDialogFriendRequest.SetRequestParam(HpDialogFriendRequest.eREQUEST_TYPE.REQUEST, (UInt32)this.mbrSender.userId, this.mbrSender.name);
        HpDialogFriendRequest.SetOnSuccessRequest(()=>
        {
            friendRequestButton.gameObject.SetActive(false);
            // Changing the cached sender makes later UpdateItem calls for this index render it as
            // a friend.
            mbrSender.type = 0;
        });
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.FRIEND_REQUEST);
    }
};
