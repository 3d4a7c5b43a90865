/*
 * Drives one cell of the idol list: it creates a face icon, registers itself with the
 * HpScreenIdolList singleton under its scroll index and forwards the icon's taps and holds back to
 * that list. HpIdolDataSet calls its setters to show card, selection, badge, gray, condition and
 * special state on the icon, or to swap the icon for the remove-idol button. Update tracks mouse
 * drag distance so that a hold during a long scroll is ignored.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// アイドル一覧の1つのアイテム
/// </summary>
public class HpScreenIdolListItem : MonoBehaviour
{
    [SerializeField] private HpScrollItemFast item;
    [SerializeField] private Transform faceIconParent;
    [SerializeField] private GameObject removeIdol;
    [SerializeField] private HpButtonEX buttonRemoveIdol;
    [SerializeField] private Image imageRemoveIdol;
    [SerializeField] private GameObject nowLoading;
    private bool mbrIsStarted = false;
    [SerializeField] private HpFaceIcon.eSIZE eIconSize = HpFaceIcon.eSIZE.M;

    /// <summary>
    /// Scale applied to the loaded face icon inside its parent.
    /// </summary>
    private const float c_fFaceIcon_Scale = 0.921f;

    private HpUserCard mbrUserCard = null;

    // 顔アイコン
    private HpFaceIcon mbrFaceIcon = null;

    private Vector3 mbrDragStartPos = Vector3.zero;       //ドラッグ開始時のポジション

    private float mbrDraggingDistance;                    //ドラッグ中にスライドした距離

    /// <summary>
    /// 編成バッジ番号
    /// </summary>
    public int BadgeNumber { get; private set; }

    /// <summary>
    /// Drag threshold in screen pixels, shared by all items; above it a hold on a moved list is
    /// ignored.
    /// </summary>
    private static float s_DragDistance = 50f;

    private bool mbrIsDragging = false;                  //ドラッグ中かどうか


    private void Start()
    {
        // Setters such as SetSelected and SetBadge use mbrFaceIcon without a null check, so it is
        // created before the item registers with the list.
        CreateFaceIcon();
        HpScreenIdolList.I.SetItem(item.itemIndex, this);
        mbrIsStarted = true;
        buttonRemoveIdol.OnClickUp(CbRmoveIdol);
        // Later index changes re-register this item under its new index; the handler is removed in
        // OnDestroy.
        item.cb_OnItemIndexChanged += cbItemIndexChanged;
    }


    private void Update()
    {
        // Input is read globally, not only over this item, so any press anywhere starts distance
        // tracking.
        if (Input.GetMouseButtonDown(0))
        {
            mbrDragStartPos = Input.mousePosition;                                      //ドラッグ開始ポジション
            mbrIsDragging = true;
        }

        if (mbrIsDragging == true)
        {
            // E.g. a start of (100,100) and a current position of (130,140) give a distance of 50,
            // still not above the threshold.
            mbrDraggingDistance = (mbrDragStartPos - Input.mousePosition).magnitude;    //ドラッグ開始ポジションとそのフレームのマウスポジションの距離

        }

        if (Input.GetMouseButtonUp(0))
        {
            mbrDragStartPos = Vector3.zero;
            mbrDraggingDistance = 0f;
            mbrIsDragging = false;
        }

    }

    private void OnDestroy()
    {
        if (item != null)
        {
            item.cb_OnItemIndexChanged -= cbItemIndexChanged;
        }
    }

    public void OnEnable() 
    {
        // Before Start has run, Start registers the item itself, so the first enable is skipped.
        if (HpScreenIdolList.I == null || !mbrIsStarted)
        {
            return;
        }
        HpScreenIdolList.I.SetItem(item.itemIndex, this, true);
    }

    // 現在のアイテムインデックスが変わった時（リストに追加された時などに呼ばれる）
    public void cbItemIndexChanged(int itemIndex)
    {
        HpScreenIdolList.I.SetItem(itemIndex, this, true);
    }

    // ボタンを離した
    private void cbButtonClickUp()
    {
        // Taps are ignored while the scroll has moved, while the icon is gray or while a dialog is
        // open.
        if (item.IsMoved() || mbrFaceIcon.IsGray() || HpUIManager.IsDialogExistOnScreen()) {

            //スクロール中、グレーアウト
            //モーダルウインドウ表示中 はボタン反応なし
            return;
        }

        HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_001, false, false, 0, HpAnimPlayer.eEASETYPE.EASE_OUT);		//押下音

        HpScreenIdolList.I.ClickItem(this);
    }

    // ボタンを押し続けてる最中にコール
    private void cbButtonClickHold()
    {
        // A hold is blocked only when the scroll moved and the pointer travelled more than
        // s_DragDistance; e.g. 30 pixels of drift on a moved list still lets the hold through.
        if (item.IsMoved() && mbrDraggingDistance > s_DragDistance)
        {
            // スクロール中は長押しできない
            return;
        }

        HpScreenIdolList.I.HoldItem(mbrFaceIcon);
    }

    /// <summary>
    /// 左下、絆ボタン
    /// </summary>
    private void CbButtonBondClickUp()
    {
        if (item.IsMoved())
        {
            // スクロール中は押せない
            return;
        }

        /// 絆一覧ダイアログを表示する
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.DECK_EDIT_KIZUNA_LIST);
    }

    /// <summary>
    /// 絆ボタン押したらキャラクタ選択
    /// </summary>
    private void CbKizunaClickUp()
    {
        // Reads the character from mbrUserCard, which SetUserCard supplies.
        HpDialogKizunaList.SetInputParam(mbrUserCard.GetMasterCard().characterId);

        /// 絆一覧ダイアログを表示する
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.DECK_EDIT_KIZUNA_LIST);
    }

    /// <summary>
    /// アイドル削除
    /// </summary>
    private void CbRmoveIdol()
    {
        HpScreenIdolList.I.RemoveIdol();
    }
    /// <summary>
    /// 顔アイコン作成
    /// </summary>
    private void CreateFaceIcon()
    {
        mbrFaceIcon = HpFaceIcon.LoadFaceIcon(eIconSize, faceIconParent);
        mbrFaceIcon.SetClickUp(cbButtonClickUp);
        mbrFaceIcon.SetHold(cbButtonClickHold);
        mbrFaceIcon.SetKizunaClickUp(CbKizunaClickUp);
        mbrFaceIcon.SetClickUpSe(HpAcbManager.eSE_CUE_ID.UI_PUSH_001);
        mbrFaceIcon.SetClickUpSoundON(false);
        mbrFaceIcon.SetScale(c_fFaceIcon_Scale);
    }

    public ulong GetID()
    {
        return mbrUserCard.id;
    }

    /// <summary>
    /// 編成バッジ ON,OFF
    /// </summary>
    public void SetBadge(bool bActive, int sNum = 0)
    {
        mbrFaceIcon.SetBadge(bActive, sNum);
        BadgeNumber = sNum;
    }

    /// <summary>
    /// ユーザーカードセット
    /// </summary>
    public void SetUserCard(HpUserCard pUserCard)
    {
        mbrUserCard = pUserCard;

        // Text is enabled for sizes whose enum value is M or above, even when the card is null.
        if (eIconSize >= HpFaceIcon.eSIZE.M) {
            mbrFaceIcon.ShowText(HpFaceIconText.ePATTERN.FULL);
        }

        // A null card only updates the stored card; the icon keeps whatever it showed before.
        if (null == pUserCard) {
            return;
        }

        // The icon stays hidden behind the loading indicator until SetCardData reports completion
        // through the callback.
        nowLoading.SetActive(true);
        faceIconParent.gameObject.SetActive(false);

        mbrFaceIcon.SetCardData(pUserCard, false, false, () =>
        {
            nowLoading.SetActive(false);
            faceIconParent.gameObject.SetActive(true);
        });

    }

    public HpUserCard GetUserCard()
    {
        return mbrUserCard;
    }

    /// <summary>
    /// 選択状態のON,OFF
    /// </summary>
    public void SetSelected(bool bSelected)
    {
        mbrFaceIcon.SetSelected(bSelected);
    }

    /// <summary>
    /// グレー解除 / 設定
    /// </summary>
    public void SetGray(bool bIsGray)
    {
        if (null != mbrFaceIcon) {
            mbrFaceIcon.SetGray(bIsGray);
        }
        // The remove-idol image follows the gray state as well, whether or not the face icon
        // exists.
        imageRemoveIdol.color = bIsGray ? Color.gray : Color.white;
    }

    /// <summary>
    /// アイコンの切り替え
    /// </summary>
    public void SwitchDisplay(HpUserCard pUserCard)    
    {
        // Toggles only if both cards are null or both share the same cardId, so a dataset
        // broadcasting to items showing another card changes nothing.
        if ((null == pUserCard && null == mbrUserCard) ||
           (null != pUserCard && null != mbrUserCard && mbrUserCard.cardId == pUserCard.cardId))
        {
            mbrFaceIcon.SwitchDisplay();
        }
    }


    /// <summary>
    /// コンディション
    /// </summary>
    public void SetCondition(HpDef.eSAIKO_LIVE_CONDITION eCondition)
    {
        mbrFaceIcon.SetConditionIcon(eCondition);

    }

    /// <summary>
    /// マラソンイベント中のアイコンセット
    /// </summary>
    public void SetSpecialIcon()
    {
        mbrFaceIcon.SetSpecialIcon(true);
    }

    /// <summary>
    /// スペシャルアイコンを表示しているか
    /// </summary>
    public bool IsDisplaySpecialIcon()
    {
        return mbrFaceIcon.IsDisplaySpecialIcon();
    }


    public void SetRemoveButtonEnable(bool bIsActive)
    {
        // The remove button and the face icon are shown one at a time, and gray is cleared on
        // every call.
        faceIconParent.gameObject.SetActive(!bIsActive);
        removeIdol.SetActive(bIsActive);
        SetGray(false);
    }
}
