/*
 * Builds the grid of reward cells for an event or comeback login bonus stamp card by cloning the
 * itemClone template under bonusItemsParent, placing each clone from a fixed origin with per-type
 * spacing, and marking the cells before the current stamp as stamped. UpdateUi must run first. It
 * stores the card data and remembers which clone gets the stamp animation and which is lit as the
 * next reward. The three Order methods act only on those remembered clones.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// イベントログインボーナス用アイテムリストコンポーネント
/// </summary>
public class HpScreenEventLoginBonusItemList : MonoBehaviour
{
    /// <summary>
    /// スタンプ演出開始位置
    /// </summary>
    private static readonly Vector3 c_BONUS_ITEM_DEFAULT_POS = new Vector3(-276.0f, 82.5f, 0.0f);
    /// <summary>
    /// 報酬アイテム一個あたりのスペース(x)
    /// </summary>
    private const float c_EVENT_BONUS_ITEM_SPACE_PER_ITEM_X = 133.45f;
    /// <summary>
    /// カムバックボーナスのスペース(x)
    /// </summary>
    private const float c_COMEBACK_BONUS_ITEM_SPACE_PER_ITEM_X = 141.0f;
    /// <summary>
    /// 報酬アイテム一個あたりのスペース(y)
    /// </summary>
    private const float c_EVENT_BONUS_ITEM_SPACE_PER_ITEM_Y = -163.2f;
    /// <summary>
    /// カムバックボーナスのスペース(y)
    /// </summary>
    private const float c_COMEBACK_BONUS_ITEM_SPACE_PER_ITEM_Y = -171.2f;

    [Header("Bonus Item")]
    public Transform bonusItemsParent;
    public HpScreenLoginBonusItem itemClone;

    /// <summary>
    /// Set to the cell at index currentStampNumber - 1. While it is null, OrderPlayStampedAnimation
    /// invokes its callback at once instead of animating.
    /// </summary>
    private HpScreenLoginBonusItem mbrStampTargetItem; //スタンプ演出対象のオブジェクト
    /// <summary>
    /// The cell right after the stamp target. While it is null, OrderPlayNextItemLightAnimation
    /// does nothing.
    /// </summary>
    private HpScreenLoginBonusItem mbrNextReceivedItem; //次の受取対象オブジェクト
    private HpResponseLoginBonusStampCard mbrStampCardData; //スタンプカードデータ

    public void Start()
    {
        ErrorCheckObject();
    }


    /// <summary>
    /// スタンプカードの更新
    /// </summary>
    /// <param name="pStampCardData">更新するスタンプカードのレスポンスデータ</param>
    /// <param name="bIsNextList">ネクストリストかどうか</param>
    /// <note>
    ///     スタンプカード上のアイテムを更新
    ///     リソース流用しているので描画オブジェクトは位置調整だけ行う
    ///     スタンプアニメ位置も算出
    /// </note>
    public void UpdateUi(HpResponseLoginBonusStampCard pStampCardData, bool bIsNextList = false, HpScreenEventLoginBonus.eLOGIN_BONUS_TYPE eLoginBonusType = HpScreenEventLoginBonus.eLOGIN_BONUS_TYPE.EVENT)
    {
        // Kept so CreateStampCardItems can read cellsCountPerCard and cellsCountPerLine.
        mbrStampCardData = pStampCardData;
        int nCurrentStampNum = pStampCardData.currentStampNumber;
        List<HpResponseLoginBonusItem> bonusItemList = pStampCardData.items;

        // For the following card nothing is stamped, and the first cellsCountPerCard entries,
        // which belong to the current card, are dropped. RemoveRange changes the list held by the
        // response itself, and it throws if the list has fewer entries than that.
        if (bIsNextList)
        {
            nCurrentStampNum = 0;
            bonusItemList.RemoveRange(0,pStampCardData.cellsCountPerCard);
        }
        CreateStampCardItems(nCurrentStampNum, bonusItemList,eLoginBonusType);
    }


    /// <summary>
    /// スタンプアニメーションを再生
    /// なければそのまま呼びだし元のCBを実行
    /// </summary>
    /// <param name="cbCompleted">再生完了後に呼びたい演出</param>
    public void OrderPlayStampedAnimation(System.Action cbCompleted)
    {
        if (mbrStampTargetItem == null)
        {
            cbCompleted.Invoke();
            return;
        }
        mbrStampTargetItem.PlayStampedAnim(cbCompleted);
    }


    /// <summary>
    /// 再生中のスタンプアニメーションをスキップ
    /// </summary>
    public void OrderSkipStampedAnimation()
    {
        if (mbrStampTargetItem == null)
        {
            return;
        }
        mbrStampTargetItem.SkipStampedAnim();
    }


    /// <summary>
    /// 受け取れるアイテムのライティングアニメーション
    /// </summary>
    public void OrderPlayNextItemLightAnimation()
    {
        if (mbrNextReceivedItem == null)
        {
            return;
        }
        mbrNextReceivedItem.PlayNextItemLightAnim();
    }


    /// <summary>
    /// 割り当て忘れエラーを吐かせる
    /// </summary>
    private void ErrorCheckObject()
    {
    }


    /// <summary>
    /// スタンプカード上のアイテムを作る
    /// </summary>
    /// <note>
    ///     スタンプカード上のアイテムを生成
    ///     リソース流用しているので描画オブジェクトは複製して作る
    ///     スタンプアニメ位置も算出
    /// </note>
    private void CreateStampCardItems(int sCurrentStampNum, List<HpResponseLoginBonusItem> pBonusItemList,HpScreenEventLoginBonus.eLOGIN_BONUS_TYPE eLoginBonusType = HpScreenEventLoginBonus.eLOGIN_BONUS_TYPE.EVENT)
    {
        // The template is switched on only while cloning, so each Instantiate copy starts active;
        // it is hidden again once the loop ends.
        itemClone.gameObject.SetActive(true);

        // Stamp numbers are 1-based. For example, currentStampNumber 3 gives target 2: cells 0 and
        // 1 show as stamped, cell 2 gets the stamp animation and cell 3 is the next reward. With 0
        // the target is -1, so nothing is stamped and cell 0 is next.
        int nStampTargetNum = sCurrentStampNum - 1;
        // Builds no more than one card's worth of cells and no more than the list holds.
        int nMaxCellNum = Mathf.Min(pBonusItemList.Count, mbrStampCardData.cellsCountPerCard);

        int nLineNum = 0;
        for (int idx = 0; idx < nMaxCellNum; idx++)
        {
            nLineNum = idx / mbrStampCardData.cellsCountPerLine;
            HpScreenLoginBonusItem loginBonusItem = Instantiate(itemClone);
            // Passing false keeps the clone's local transform, so the localPosition set below is
            // relative to the parent.
            loginBonusItem.transform.SetParent(bonusItemsParent.transform, false);

            int nIndex = idx - mbrStampCardData.cellsCountPerLine * nLineNum;
            float row_space_x = eLoginBonusType == HpScreenEventLoginBonus.eLOGIN_BONUS_TYPE.EVENT ? c_EVENT_BONUS_ITEM_SPACE_PER_ITEM_X : c_COMEBACK_BONUS_ITEM_SPACE_PER_ITEM_X;
            float row_space_y = eLoginBonusType == HpScreenEventLoginBonus.eLOGIN_BONUS_TYPE.EVENT ? c_EVENT_BONUS_ITEM_SPACE_PER_ITEM_Y : c_COMEBACK_BONUS_ITEM_SPACE_PER_ITEM_Y;
            loginBonusItem.transform.localPosition = new Vector3(
                c_BONUS_ITEM_DEFAULT_POS.x + nIndex * row_space_x, //カードの横位置
                c_BONUS_ITEM_DEFAULT_POS.y + nLineNum * row_space_y,   //カードの縦位置
                0
            );

            bool bStamped = nStampTargetNum > idx;
            loginBonusItem.UpdateItemUi(pBonusItemList[idx], bStamped);

            //演出が必要なアイテムを取っておく
            if (nStampTargetNum == idx) { mbrStampTargetItem = loginBonusItem; }
            if (nStampTargetNum + 1 == idx) { mbrNextReceivedItem = loginBonusItem; }
        }
        itemClone.gameObject.SetActive(false);
    }
}
