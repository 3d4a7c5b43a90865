/*
 * Receives gratuities from other producers. The static RequestReceiveGratuity calls the API and
 * stores the response in a static field, and the caller opens the dialog afterwards. Start reads
 * that response for the sender count and point total and builds a scroll list with one row per
 * sender. The instance reference I, set in Awake, lets each row fetch its sender through SetItem.
 * Start reads s_RESPONSE directly, so the request must have completed before the dialog opens.
 * OnDestroy clears the response, so IsExistGratuity returns false after that.
 */
using UnityEngine;
using System;

public class HpDialogReceiveGratuity : MonoBehaviour
{
    public static HpDialogReceiveGratuity I = null;

    private static HpResponseReceiveGratuities  s_RESPONSE  = null;

    public HpDialog thisDialog = null;

    // button
    public HpButtonEX closeButton = default;

    // texts
    public UnityEngine.UI.Text         receiveText   = null;
    public Transform        itemIconParent  = null;
    public HpLabel.HpLabelParameter     totalPointParam = default;
    public UnityEngine.UI.Text         receiveNumText  = null;

    public HpScrollListFast producerList = default;

    private void Awake()
    {
        I = this;
    }

    private void OnDestroy()
    {
        s_RESPONSE = null;
        I = null;
    }

    private void Start()
    {
        this.ErrorCheck();

        // button click event
        this.closeButton.OnClickUp(thisDialog.CloseDialog);

        HpItemThumbnail.Load(this.itemIconParent, 3, HpDef.eMAJOR_ITEM.POINT);

        String title    = HpLocalizeManager.GetMessage("common/acquisition").message;
        // The title is two localized strings joined with no separator.
        title    += HpLocalizeManager.GetMessage("common/produce_point").message;
        HpLabel.Create(title, this.totalPointParam);

        String str  = HpLocalizeManager.GetMessage("gratuity/send_present_box").message;
        // The template receives the number of senders; the next template receives the point total.
        receiveText.text    = String.Format(str, s_RESPONSE.senders.Length);

        String str2 = HpLocalizeManager.GetMessage("common/count").message;
        receiveNumText.text    = String.Format(str2, s_RESPONSE.pointQuantity);

        // The group size is set to the sender count before Create so there is one row per sender.
        this.producerList.itemNumPerGroup = s_RESPONSE.senders.Length;
        this.producerList.Create(0);
    }

    public static void RequestReceiveGratuity(Action pSuccess)
    {
        HpAPIManager.ReqAPI<HpResponseReceiveGratuities>(
            HpAPIDef.eAPITYPE.CYCLE_RECEIVE_GRATUITIES, (HpResponseReceiveGratuities pRes) =>
            {
                s_RESPONSE = pRes;


                if (pSuccess != null)
                {
                    pSuccess();
                }

            }
        );
    }

    public static bool IsExistGratuity()
    {
        // True only when a response is stored and it has at least one sender.
        return s_RESPONSE != null && s_RESPONSE.senders.Length > 0;
    }

    public void SetItem(HpDialogReceiveGratuityScrollItem pItem)
    {
        // The row's current scroll index selects the sender, so it must stay within the senders
        // array.
        pItem.SetItem(s_RESPONSE.senders[pItem.thisItem.itemIndex]);
    }

    private void ErrorCheck()
    {
    }
}
