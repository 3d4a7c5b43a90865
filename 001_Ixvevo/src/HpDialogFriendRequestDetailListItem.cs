/*
 * Fills one slot of the friend detail dialog's idol list. Start asks HpDialogFriendRequestDetail.I
 * for the card at this item's scroll index, then shows a medium face icon for a card with a
 * non-zero id, or the empty image otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogFriendRequestDetailListItem : MonoBehaviour
{   
    #region Constant
    /// <summary>
    /// 顔アイコンのスケール(大)
    /// </summary>
    private const float c_faceIconScale = 0.8820f;
    #endregion Constant

    #region Inspector
    public HpScrollItem scrollItem;

    /// <summary>
    /// 「アイドルなし」テクスチャを格納しているオブジェクトの参照
    /// </summary>
    public GameObject emptyImage;
    #endregion Inspector

    void Start()
    {
        HpUserCard pUserCard = HpDialogFriendRequestDetail.I.GetIdolCard(scrollItem.itemIndex);

        if (pUserCard != null
            && pUserCard.id != 0ul)
        {
            HpFaceIcon pIcon        = HpFaceIcon.LoadFaceIconM(transform);

            // The second flag is true only for the item at index 2 while the SAIKO_LIVE deck is
            // shown.
            pIcon.SetCardData(
                pUserCard,
                (!HpDialogFriendRequestDetail.I.CheckDisplayingMyDeskDeck())
                     && (scrollItem.itemIndex == 2),
                false);

            pIcon.SetScale(c_faceIconScale);
            pIcon.SetKizunaButtonActive(false);
            pIcon.SetLimitBreakIconActive(false);
        }
        else
        {
            emptyImage.SetActive(true);
        }
    }
}
