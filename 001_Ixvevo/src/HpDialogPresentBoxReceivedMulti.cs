/*
 * Shows the result of receiving several presents at once. All stone items are merged into one
 * summary area, and the rest are listed in a scroll grid. The background of the grid is moved and
 * resized for the four combinations of stone area and warning text. It runs after base.Start, so
 * the shared response is already loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class HpDialogPresentBoxReceivedMulti : HpDialogPresentBoxReceivedBase {
  /// <summary>
  /// Lines per scroll-grid page, passed to the grid on every build.
  /// </summary>
  const int c_SCROLL_GRID_LINE_NUM = 5;
  /// <summary>
  /// Paired position and size presets, one pair per combination of stone area on or off and warning
  /// on or off; each pair places the grid background in the space that is left over.
  /// </summary>
  private static readonly Vector2 c_DEFAULT_ONLY_POS
    = new Vector2(0.0f, -51.0f);
  private static readonly Vector2 c_DEFAULT_ONLY_SIZE
    = new Vector2(790.0f, 482.0f);
  private static readonly Vector2 c_DEFAULT_AND_MSTAR_POS
    = new Vector2(0.0f, -118.0f);
  private static readonly Vector2 c_DEFAULT_AND_MSTAR_SIZE
    = new Vector2(790.0f, 348.0f);
  private static readonly Vector2 c_DEFAULT_AND_CAUTION_POS
    = new Vector2(0.0f, -31.0f);
  private static readonly Vector2 c_DEFAULT_AND_CAUTION_SIZE
    = new Vector2(790.0f, 430.0f);
  private static readonly Vector2 c_DEFAULT_AND_MSTAR_AND_CAUTION_POS
    = new Vector2(0.0f, -97.0f);
  private static readonly Vector2 c_DEFAULT_AND_MSTAR_AND_CAUTION_SIZE
    = new Vector2(790.0f, 308.0f);

  [Header("HpDialogPresentBoxReceivedMulti Component")]
  public Text receivedText = null;
  public RectTransform receivedScrollGridBg = null;
  public HpScrollGrid receivedScrollGrid = null;

  [Header("Get MStar Info Area")]
  public GameObject getMStarInfoArea = null;
  public Transform getMStarIconParent = null;
  public Text getMStarNum = null;

  protected override void Start() {
    base.Start();
    UpdateDialogUi();
  }

  protected override void ErrorCheckObject() {
    base.ErrorCheckObject();
  }

  private void UpdateDialogUi() {
    string sReceivedMessage = HpLocalizeManager.GetMessage("presentbox/received_multi").message;
    // The count uses the raw received list, so it still includes stone entries; two stone entries
    // plus three others show 5.
    receivedText.text = string.Format(sReceivedMessage, s_ReceivedPresent.receivedItems.Count);

    bool sIsShowWarningMessage = CheckNotReceivedPresentFlag();

    ShowWarningMessage();

    HpResponseReceivedItem sMStarItem = new HpResponseReceivedItem();
    List<HpResponseReceivedItem> sOtherItemList = new List<HpResponseReceivedItem>();
    // Split first, because the stone total decides both the summary area and the grid layout
    // below.
    SeparateMStarAndOtherItems(ref sMStarItem, ref sOtherItemList);

    bool sIsMStarGet = sMStarItem.quantity > 0;
    getMStarInfoArea.SetActive(sIsMStarGet);

    if(sIsMStarGet) {
      HpItemThumbnail.Load(getMStarIconParent, sMStarItem.itemId, sMStarItem.itemType);
      getMStarNum.text = string.Format(HpLocalizeManager.GetMessage("common/count").message, sMStarItem.quantity);
    }

    // The layout comes from two flags, for example stones plus a warning give y -97 and height
    // 308, and neither gives y -51 and height 482.
    if(sIsMStarGet) {
      if(sIsShowWarningMessage) {
        receivedScrollGridBg.localPosition = c_DEFAULT_AND_MSTAR_AND_CAUTION_POS;
        receivedScrollGridBg.sizeDelta = c_DEFAULT_AND_MSTAR_AND_CAUTION_SIZE;
      } else {
        receivedScrollGridBg.localPosition = c_DEFAULT_AND_MSTAR_POS;
        receivedScrollGridBg.sizeDelta = c_DEFAULT_AND_MSTAR_SIZE;
      }
    } else {
      if(sIsShowWarningMessage) {
        receivedScrollGridBg.localPosition = c_DEFAULT_AND_CAUTION_POS;
        receivedScrollGridBg.sizeDelta = c_DEFAULT_AND_CAUTION_SIZE;
      } else {
        receivedScrollGridBg.localPosition = c_DEFAULT_ONLY_POS;
        receivedScrollGridBg.sizeDelta = c_DEFAULT_ONLY_SIZE;
      }
    }

    // Grid size uses only the non-stone items.
    receivedScrollGrid.itemNumPerGroup = sOtherItemList.Count;
    receivedScrollGrid.lineNum = c_SCROLL_GRID_LINE_NUM;
    receivedScrollGrid.Create(0);

    // The running index spans all scroll items, so the k-th result item found in child order shows
    // the k-th non-stone item.
    int i = 0;
    List<HpScrollItem> sScrollItemList = receivedScrollGrid.GetScrollItems();
    for(int j = 0; j < sScrollItemList.Count; j++) {
      HpDialogPresentBoxReceivedResultItem[] sReceivedItemArray = sScrollItemList[j].GetComponentsInChildren<HpDialogPresentBoxReceivedResultItem>();
      for(int sIndex = 0; sIndex < sReceivedItemArray.Length; sIndex++) {
        sReceivedItemArray[sIndex].UpdateItemUi(sOtherItemList[i]);
        i++;
      }
    }
  }

  /// <summary>
  /// Every stone entry is summed into pMStar, whose id and type come from the first stone seen
  /// while its itemId is still -1; for stones of 100 and 50 this gives one entry of 150, and every
  /// other item keeps its own entry in order.
  /// </summary>
  private void SeparateMStarAndOtherItems(ref HpResponseReceivedItem pMStar, ref List<HpResponseReceivedItem> pOtherList) {
    List<HpResponseReceivedItem> sResponseReceivedItemList = s_ReceivedPresent.receivedItems;
    for(int i = 0; i < sResponseReceivedItemList.Count; i++) {
      if(sResponseReceivedItemList[i].IsStone()) {
        if(pMStar.itemId == -1) {
          pMStar.itemId = sResponseReceivedItemList[i].itemId;
          pMStar.itemType = sResponseReceivedItemList[i].itemType;
        }
        pMStar.quantity += sResponseReceivedItemList[i].quantity;
      }
      else {
        pOtherList.Add(sResponseReceivedItemList[i]);
      }
    }
  }
}
