/*
 * One cell in the multi-receive grid; it shows an item's localized count and loads its thumbnail,
 * and through its scroll item it reports which grid index it holds.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogPresentBoxReceivedResultItem : MonoBehaviour {
  public Transform receivedItemIconParent = null;
  public Text receivedItemNum = null;
  public HpScrollItem scrollItemComponent = null;

  public void Start() {
    ErrorCheckObject();
  }

  //アイテム情報更新
  public void UpdateItemUi(HpResponseReceivedItem pReceivedItemData) {
    receivedItemNum.text = string.Format(HpLocalizeManager.GetMessage("common/count").message, pReceivedItemData.quantity);
    HpItemThumbnail.Load(receivedItemIconParent, pReceivedItemData.itemId, pReceivedItemData.itemType);
  }

  public int GetScrollItemIndex() {
    return scrollItemComponent.itemIndex;
  }

  private void ErrorCheckObject() {
  }
}
