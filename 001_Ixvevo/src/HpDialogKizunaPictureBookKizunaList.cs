using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;

public class HpDialogKizunaPictureBookKizunaList : MonoBehaviour {
  public static HpDialogKizunaPictureBookKizunaList I = null;

	[SerializeField] private HpDialog thisDialog;
	[SerializeField] private HpButton closeButton;
  [SerializeField] private HpScrollGridFast kizunaScrollList;
  [SerializeField] private GameObject scrollBar;

  private static int s_CHARACTER_ID;
  private static int s_PARTNER_ID;
  private static System.Action<int> s_ON_ITEM_SELECTED;

  private List<HpKizunaSet> mbrKizunaSetList;

  /// <summary>
  /// Distance in pixels between the press position and the tap position at or beyond which a tap
  /// counts as a drag and is ignored; for example, a 30-pixel move exceeds 25.
  /// </summary>
  public float c_DRAG_ITEM_THRESHOLD = 25f;
  private Vector3 mbrCachedTapPosition = Vector3.zero;

  void Awake() { I = this; }

  void OnDestroy() {
    s_CHARACTER_ID = 0;
    s_ON_ITEM_SELECTED = null;
    I = null;
  }

  void Start() {
    ErrorCheck();
    closeButton.OnClickUp(() => { thisDialog.CloseDialog(); });
    CreateKizunaGridScroll();
    kizunaScrollList.gameObject.SetActive(false);
    thisDialog.SetOnPopUpEnd(() => {
      kizunaScrollList.gameObject.SetActive(true);
      ResetScrollPosition();
    });
  }

  void Update() {
    if (Input.GetMouseButtonDown(0)) {
      // Recorded on the press frame, so SelectKizunaItem can measure how far the pointer has moved
      // since the press.
      mbrCachedTapPosition = Input.mousePosition;
    }
  }

  public static void SetInputParams(int sCharacterId, int sPartnerCharacterId, System.Action<int> pOnItemSelected = null) {
    s_CHARACTER_ID = sCharacterId;
    s_PARTNER_ID = sPartnerCharacterId;
    s_ON_ITEM_SELECTED = pOnItemSelected;
  }

  public HpKizunaSet GetKizunaSet(int sItemIndex) {
    return mbrKizunaSetList[sItemIndex];
  }

  public bool IsSelectedKizunaSet(HpKizunaSet pKizunaSet) {
    // True only when both the main and the partner character match the staged ids, which marks the
    // currently chosen pair.
    return (pKizunaSet.GetMainCharacter().masterCharacterId == s_CHARACTER_ID && pKizunaSet.GetSubCharacter().masterCharacterId == s_PARTNER_ID);
  }

  public void SelectKizunaItem(int sItemIndex) {
    if ((mbrCachedTapPosition - Input.mousePosition).magnitude >= c_DRAG_ITEM_THRESHOLD) {
      return;
    }
    // Without a callback, a tap neither selects anything nor closes the dialog.
    if (s_ON_ITEM_SELECTED != null) {
      s_ON_ITEM_SELECTED(sItemIndex);
      thisDialog.CloseDialog();
    }
  }

  private void CreateKizunaGridScroll() {
    mbrKizunaSetList = new HpKizunaSets(s_CHARACTER_ID).GetKizunaSetList();
    mbrKizunaSetList = mbrKizunaSetList.OrderBy((pSet) => pSet.GetSubCharacter().masterCharacterId).ToList();
    kizunaScrollList.itemNumPerGroup = mbrKizunaSetList.Count;
    kizunaScrollList.Create();
  }

  private void ResetScrollPosition() {
    var scrollRect = kizunaScrollList.theScrollRect;
    // Clamped movement, with both the normalized position and the scrollbar set to 1, puts the
    // view at the top.
    scrollRect.movementType = ScrollRect.MovementType.Clamped;
    scrollRect.verticalNormalizedPosition = 1f;
    scrollRect.verticalScrollbar.value = 1f;
  }

  private void ErrorCheck() {
  }
}
