/*
 * Shows the single-item receive result. It moves and resizes the dialog image when a not-received
 * warning is shown, then renders the name, count and thumbnail of the first received item from the
 * shared response after base.Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogPresentBoxReceivedSingle : HpDialogPresentBoxReceivedBase {
  public static Vector2 c_DEFAULT_POS 
    = new Vector2(0.0f, 41.0f);
  public static Vector2 c_DEFAULT_SIZE 
    = new Vector2(678.0f, 350.0f);
  public static Vector2 c_DISPLAY_CAUTION_POS 
    = new Vector2(0.0f, 2.0f);
  public static Vector2 c_DISPLAY_CAUTION_SIZE 
    = new Vector2(678.0f, 425.0f);
  [Header("HpDialogPresentBoxReceivedSingle Component")]
  public RectTransform dialogImage = null;
  public Transform itemIconParent = null;
  public Text itemNameText = null;

  protected override void Start() {
    base.Start();
    UpdateDialogUi();
  }

  protected override void ErrorCheckObject() {
    base.ErrorCheckObject();
  }

  private void UpdateDialogUi() {
    // The same flag check also decides the layout in DialogImageSetting, so the warning text and
    // the bigger image always go together.
    if(CheckNotReceivedPresentFlag()) {
      ShowWarningMessage();
    }

    DialogImageSetting();

    // Only the first entry is shown, so the response is expected to hold at least one received
    // item.
    HpResponseReceivedItem sResReceivedItem = s_ReceivedPresent.receivedItems[0];
    string sItemName = HpDef.GetItemName(sResReceivedItem.itemId, sResReceivedItem.itemType);
    string sItemNum = string.Format(HpLocalizeManager.GetMessage("common/count").message, sResReceivedItem.quantity);

    // The count is appended straight after the name, with the format taken from the common/count
    // message.
    itemNameText.text = sItemName + sItemNum;

    HpItemThumbnail.Load(itemIconParent, sResReceivedItem.itemId, sResReceivedItem.itemType);
  }

  private void DialogImageSetting() {
    if(CheckNotReceivedPresentFlag()) {
      // With a warning the image moves down from y 41 to y 2 and grows from 350 to 425 high.
      dialogImage.localPosition = c_DISPLAY_CAUTION_POS;
      dialogImage.sizeDelta = c_DISPLAY_CAUTION_SIZE;
    }
    else {
      dialogImage.localPosition = c_DEFAULT_POS;
      dialogImage.sizeDelta = c_DEFAULT_SIZE;
    }
  }
}
