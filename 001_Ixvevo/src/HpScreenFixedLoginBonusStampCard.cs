/*
 * Fills one fixed login bonus stamp card. It sets the sheet number and name texts and clones the
 * itemClone template into a grid of at most seven cells, four per row, marking the cells before
 * the current stamp as stamped. UpdateStampCardUi also remembers which clone receives the stamp
 * animation and which is lit as the next reward. The Order methods called by the screen act only
 * on those clones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ふるプロ新規追記
/// 固定ログインボーナスのシート表示の表示・生成コントロールをするクラス
/// </summary>
public class HpScreenFixedLoginBonusStampCard : MonoBehaviour
{
    /// <summary>
    /// ボーナスアイテムを折り返す行数
    /// </summary>
    private const int c_BONUS_ITEM_LINE_NUM = 4;

    /// <summary>
    /// スタンプ演出開始位置
    /// </summary>
    private static readonly Vector3 c_BONUS_ITEM_DEFAULT_POS = new Vector3(-270f, 50.0f, 0.0f);

    /// <summary>
    /// 報酬アイテム一個あたりのスペース(x)
    /// </summary>
    private const float c_BONUS_ITEM_SPACE_PER_ITEM_X = 180.0f;
    /// <summary>
    /// 報酬アイテム一個あたりのスペース(y)
    /// </summary>
    private const float c_BONUS_ITEM_SPACE_PER_ITEM_Y = -197.0f;

    public Text producerNameText;
    public Text sheetNumText;

    [Header("Bonus Item")]
    public GameObject bonusItemsParent;
    public HpScreenLoginBonusItem itemClone;

    /// <summary>
    /// Null until a cell matches the stamp target. While it is null, OrderPlayStampedAnimation
    /// invokes its callback directly, so the screen still reaches the reward dialog.
    /// </summary>
    private HpScreenLoginBonusItem mbrStampTargetItem; //スタンプ演出対象のオブジェクト
    private HpScreenLoginBonusItem mbrNextReceivedItem; //次の受取対象オブジェクト


    public void Start()
    {
        ErrorCheckObject();
    }


    /// <summary>
    /// スタンプカードの更新
    /// </summary>
    /// <param name="pStampCardData">更新するスタンプカードのレスポンスデータ</param>
    /// <param name="bNextStampCard">ネクストシートかどうか</param>
    /// <note>
    ///     スタンプカード上のアイテムを更新
    ///     リソース流用しているので描画オブジェクトは位置調整だけ行う
    ///     スタンプアニメ位置も算出
    /// </note>
    public void UpdateStampCardUi(string pUserName, HpResponseLoginBonusStampCard pStampCardData, bool bNextStampCard = false)
    {
        int sSheetNum = pStampCardData.number;
        int nCurrentStampNum = pStampCardData.currentStampNumber;
        List<HpResponseLoginBonusItem> bonusItemList = pStampCardData.items;

        // The next card shows sheet number + 1 with nothing stamped and drops the first
        // c_PLACED_ITEMS_NUM items from the response's own list. RemoveRange throws if the list
        // holds fewer than that.
        if (bNextStampCard) {
            sSheetNum = pStampCardData.number + 1;
            nCurrentStampNum = 0;
            bonusItemList.RemoveRange(0, HpScreenFixedLoginBonus.c_PLACED_ITEMS_NUM); 
        }

        // The localized message is used as a format string that receives the sheet number.
        string message = HpLocalizeManager.GetMessage("loginbonus/sheet_num").message;
        sheetNumText.text = string.Format(message, sSheetNum);
        producerNameText.text = pUserName;
        CreateStampCardItems(nCurrentStampNum,bonusItemList);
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
    private void CreateStampCardItems(int sCurrentStampNum, List<HpResponseLoginBonusItem> pBonusItemList)
    {
        // The template is active only while cloning, so the copies start active; it is hidden
        // again after the loop.
        itemClone.gameObject.SetActive(true);

        // For example, currentStampNumber 3 gives target 2: cells 0 and 1 are stamped, cell 2 is
        // animated and cell 3 is next. With 0, nothing is stamped and cell 0 is next. With 7, no
        // cell on this card is next.
        int nStampTargetNum = sCurrentStampNum - 1;
        int nMaxCellNum = Mathf.Min(pBonusItemList.Count , HpScreenFixedLoginBonus.c_PLACED_ITEMS_NUM); 

        int nLineNum = 0;
        for (int idx = 0; idx < nMaxCellNum; idx++)
        {
            nLineNum = idx / c_BONUS_ITEM_LINE_NUM;
            HpScreenLoginBonusItem loginBonusItem = Instantiate(itemClone);
            // SetParent without false keeps the world transform, so the scale is reset and the
            // position is then set in local space.
            loginBonusItem.transform.SetParent(bonusItemsParent.transform);
            loginBonusItem.transform.localScale = Vector3.one;

            int nIndex = idx - (c_BONUS_ITEM_LINE_NUM * nLineNum);
            loginBonusItem.transform.localPosition = new Vector3(
                c_BONUS_ITEM_DEFAULT_POS.x + (nIndex * c_BONUS_ITEM_SPACE_PER_ITEM_X), //カードの横位置
                c_BONUS_ITEM_DEFAULT_POS.y + (nLineNum * c_BONUS_ITEM_SPACE_PER_ITEM_Y),   //カードの縦位置
                0
            );

            bool bStamped = (nStampTargetNum > idx);
            loginBonusItem.UpdateItemUi(pBonusItemList[idx], bStamped);

            //演出が必要なアイテムを取っておく
            if(nStampTargetNum == idx) { mbrStampTargetItem = loginBonusItem; }
            if(nStampTargetNum + 1 == idx) { mbrNextReceivedItem = loginBonusItem; }
        }
        itemClone.gameObject.SetActive(false);
    }
}
