/*
 * Holds the state and rules of one exchange: an exchange count that starts at 1, the owned source
 * quantity read at Initialize, and the exchange item data. Add and Remove change the count only
 * when CheckItemAddable or CheckItemRemovalbe allow it. The getters turn the count into the
 * destination amount and the remaining source amount for display. Card destinations are further
 * limited by how many limit breaks the user's copy can still take. RequestTrade sends the count
 * and, on success, deducts the source locally and opens a result dialog chosen by the
 * destination's major type.
 */
using UnityEngine;
using System;

/// <summary>
/// HpDialogExchange用のDomainを表すクラス
/// </summary>
public class HpDialogExchangeDomain
{
    /// <summary>
    /// The count starts here, and CheckItemRemovalbe never lets it go below this value.
    /// </summary>
    private const int c_DEFAULT_EXCHANGE_COUNT = 1;

    private int                 mbrCurrentExchangeCount;
    private int                 mbrSourceItemCount;
    private HpExchangeItemData  mbrExchangeItemData;


    /// <summary>
    /// コンストラクタ
    /// </summary>
    public HpDialogExchangeDomain()
    {
    }
    
    /// <summary>
    /// データを初期化する。
    /// </summary>
    /// <param name="pData">交換に必要な交換アイテムデータ</param>
    public void Initialize(HpExchangeItemData pData)
    {
        mbrCurrentExchangeCount = c_DEFAULT_EXCHANGE_COUNT;
        // A snapshot taken once. The count checks compare against this value, while GetErrorLog
        // reads the possession again.
        mbrSourceItemCount      = HpDef.GetPossessionItemNum(pData.master.srcItemId, pData.master.srcItemType);
        mbrExchangeItemData     = pData;
    }


    /// <summary>
    /// 交換回数を加算する。回数の加算が失敗した場合にはfalseが返却される。
    /// </summary>
    /// <returns>交換回数加算に成功した場合にはtrue、失敗した場合はfalse。</returns>
    public bool AddExchangeCount()
    {
        // The rules in CheckItemAddable decide; the count is only changed when they pass.
        if (!this.CheckItemAddable())
        {
            return false;
        }

        this.mbrCurrentExchangeCount++;
        return true;
    }


    /// <summary>
    /// 交換回数を減算する。回数の減算が失敗した場合にはfalseが返却される。
    /// </summary>
    /// <returns>交換回数減算に成功した場合にtrue、失敗した場合はfalse。</returns>
    public bool RemoveExchangeCount()
    {
        if (!this.CheckItemRemovalbe())
        {
            return false;
        }

        this.mbrCurrentExchangeCount--;
        return true;
    }

    /// <summary>
    /// 交換回数に依存する交換アイテムの個数を取得する。
    /// </summary>
    /// <returns>交換回数に依存したアイテムの個数。</returns>
    public int GetCurrentExchangeCount()
    {
        // Example: distQuantity 2 with count 3 gives 6 destination items.
        return this.mbrCurrentExchangeCount * this.mbrExchangeItemData.master.distQuantity;
    }


    /// <summary>
    /// 交換回数に依存する交換後の素材アイテムの残数を取得する。
    /// </summary>
    /// <returns>交換回数に依存した交換後の素材アイテムの残数。</returns>
    public int GetCurrentSrcItemCount()
    {
        // Example: 10 owned, srcQuantity 3 and count 2 give 10 - 6 = 4 left. The value is negative
        // when the first exchange alone costs more than is owned.
        return this.mbrSourceItemCount - this.mbrExchangeItemData.master.srcQuantity * this.mbrCurrentExchangeCount;
    }

    /// <summary>
    /// ユーザーが所持しているアイテム数を文字列で取得する。
    /// カードの場合のみ、「所持しているアイテム数/最大上限解放数」のフォーマットで返却される(i.e "5/10")
    /// </summary>
    /// <returns>
    /// カード以外が交換アイテムの場合には、ユーザーが所持しているアイテムの個数が返却される。
    /// </returns>
    public string GetUserItemQuantityOfString(int sItemId, string pItemType)
    {
        int sPossessionItemNum = HpDef.GetPossessionItemNum(sItemId, pItemType);

        HpDef.eMAJOR_ITEM eMajorItem = HpDef.SearchItemMajorTypeEnum(pItemType);
        if (eMajorItem == HpDef.eMAJOR_ITEM.CARD)
        {
            // For cards the item id is used as the key into the card master, so it must be a card
            // id.
            HpMasterCard pMstCard = HpMasterManager.GetMasterData<HpMasterCard>()[sItemId];
            return sPossessionItemNum + "/" + pMstCard.limitBreakingsMaxCount;
        }

        return sPossessionItemNum.ToString();
    }



    /// <summary>
    /// 交換アイテムのタイプから各ラベルに必要なタイトルを取得する。
    /// 基本的には「所持数」「交換数」「所持数」を返却するが、カードアイコンの交換の際には「上限解放数」「スカウト数」「所持数」が返却される。
    /// </summary>
    /// <param name="pItemType">交換アイテムのタイプ</param>
    /// <param name="pDistTitle">交換で獲得するアイテムラベルのタイトル。</param>
    /// <param name="pExchangeTitle">交換数ラベルのタイトル。</param>
    /// <param name="srcTitle">素材アイテムラベルのタイトル</param>
    public void GetLabelTitles(string pItemType, out string pDistTitle, out string pExchangeTitle, out string srcTitle)
    {
        HpDef.eMAJOR_ITEM eMajorItem = HpDef.SearchItemMajorTypeEnum(pItemType);
        if (eMajorItem == HpDef.eMAJOR_ITEM.CARD)
        {
            pDistTitle      = HpLocalizeManager.GetMessage("common/limitbreak_num").message;
            pExchangeTitle  = HpLocalizeManager.GetMessage("common/scout_num").message;
            srcTitle        = HpLocalizeManager.GetMessage("common/possession_num").message;
        }
        else
        {
            pDistTitle      = HpLocalizeManager.GetMessage("common/possession_num").message;
            pExchangeTitle  = HpLocalizeManager.GetMessage("exchange/exchange_num").message;
            srcTitle        = HpLocalizeManager.GetMessage("common/possession_num").message;
        }
    }


    /// <summary>
    /// 交換ができない場合にビューで表示するメッセージを取得する。
    /// 該当するメッセージがない場合には、空文字が返却されるため、注意する事。
    /// </summary>
    /// <returns>交換ができない場合に、ビューで表示するメッセージ。</returns>
    public string GetErrorLog()
    {
        // For a card, the limit-break message takes priority. Otherwise both branches compare the
        // current possession with the cost of a single exchange, not of the current count. An
        // empty string means neither case applies.
        HpDef.eMAJOR_ITEM eDistItemType = HpDef.SearchItemMajorTypeEnum(this.mbrExchangeItemData.master.distItemType);
        if (eDistItemType == HpDef.eMAJOR_ITEM.CARD)
        {
            if (IsLimitBreakOverflowed())
            {
                return HpLocalizeManager.GetMessage("exchange/con_not_scouted_with_max_limitbreaking").message;
            }
            else
            {
                HpMasterExchangeItems pMaster   = this.mbrExchangeItemData.master;
                int sSourceItemNum              = HpDef.GetPossessionItemNum(pMaster.srcItemId, pMaster.srcItemType);
                if (sSourceItemNum < pMaster.srcQuantity)
                {
                    return HpLocalizeManager.GetMessage("exchange/not_enough_item_of_scout").message;
                }
            }
        }
        else
        {
            HpMasterExchangeItems pMaster  = this.mbrExchangeItemData.master;
            int sSourceItemNum             = HpDef.GetPossessionItemNum(pMaster.srcItemId, pMaster.srcItemType);
            if (sSourceItemNum < pMaster.srcQuantity)
            {
                return HpLocalizeManager.GetMessage("exchange/not_enough_item").message;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// 交換アイテムが交換可能かどうかをチェックする。
    /// </summary>
    /// <returns>
    /// 交換可能の場合にはtrue、それ以外にはfalseを返却する。
    /// </returns>
    public bool CheckItemCanExchange()
    {
       HpDef.eMAJOR_ITEM eDistItemType = HpDef.SearchItemMajorTypeEnum(this.mbrExchangeItemData.master.distItemType);
        // A card whose limit breaks would overflow is refused whatever the source stock.
        if (eDistItemType == HpDef.eMAJOR_ITEM.CARD && IsLimitBreakOverflowed())
        {
            return false;
        }

        // Example: 10 owned with srcQuantity 4 allows a count of 2 (cost 8) but not 3 (cost 12).
        return mbrSourceItemCount >= this.mbrExchangeItemData.master.srcQuantity * this.mbrCurrentExchangeCount;
    }


    /// <summary>
    /// 交換アイテムが交換可能な回数か、素材アイテムが足りるかどうかをチェックする。
    /// </summary>
    /// <returns>
    /// 交換回数と素材アイテムに問題がなければtrue、それ以外であればfalseを返却する。
    /// </returns>
    public bool CheckItemAddable()
    {
        HpMasterExchangeItems pMaster   = this.mbrExchangeItemData.master;

        // A maxExchangeCount of 0 means no cap. Otherwise the count may not reach past
        // availableCount. Example: availableCount 3 and count 3 gives false.
        if (pMaster.maxExchangeCount != 0 && this.mbrCurrentExchangeCount >= this.mbrExchangeItemData.availableCount)
        {
            return false;
        }

        // Checks the cost of the next count, not the current one. Example: 10 owned, srcQuantity 4
        // and count 2 need 12 for count 3, so false.
        if(mbrSourceItemCount < this.mbrExchangeItemData.master.srcQuantity * (this.mbrCurrentExchangeCount + 1))
        {
            return false;
        }

        return true;
    }


    /// <summary>
    /// 交換アイテムの交換数が1より大きいかどうかを判定する。
    /// </summary>
    /// <returns>
    /// 交換アイテムの交換数が1より大きければtrue、それ以外の場合にはfalseが返却される。
    /// </returns>
    public bool CheckItemRemovalbe()
    {
        return this.mbrCurrentExchangeCount > c_DEFAULT_EXCHANGE_COUNT;
    }

    /// <summary>
    /// 交換操作を送信する。
    /// </summary>
    /// <param name="pOnCompleted">交換結果のダイアログが閉じられた際に呼び出されるメソッド。</param>
    public void RequestTrade(Action pOnCompleted)
    {
        HpRequestExchangeTrade param    = new HpRequestExchangeTrade();
        param.exchangeItemId            = (int)this.mbrExchangeItemData.master.keyId;
        param.count                     = this.mbrCurrentExchangeCount;
        // The loading indicator is shown before the API call, which carries the exchange master
        // key id and the chosen count.
        HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);

        HpAPIManager.ReqAPI<HpResponseNull>(HpAPIDef.eAPITYPE.EXCHANGE_TRADE, (HpResponseNull pRes) =>
        {
            // Source items are deducted locally only in the success callback; on an error nothing
            // is deducted here.
            this.ConsumeSourceItems(this.mbrExchangeItemData.master, this.mbrCurrentExchangeCount);

            HpDef.eMAJOR_ITEM eItemType = HpDef.SearchItemMajorTypeEnum(this.mbrExchangeItemData.master.distItemType);
            // Memorial cards and songs open their own release dialogs with only the destination
            // id. Other types show the single-item dialog with the total amount, distQuantity ×
            // count. Each path hands pOnCompleted to the dialog it opens.
            if (eItemType == HpDef.eMAJOR_ITEM.MEMORIAL_CARD)
            {
                HpDialogReleasedMemorialCards.SetInputParameter(
                    new int[] { this.mbrExchangeItemData.master.distItemId },
                    pOnCompleted,
                    true);
                HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.RELEASE_MEMORIAL_CARD);
            }
            else if (eItemType == HpDef.eMAJOR_ITEM.SONG)
            {
                HpDialogReleaseSong.SetInputParam(this.mbrExchangeItemData.master.distItemId, pOnCompleted);
                HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.RELEASE_SONG);
            }
            else
            {
                string pTextItemName    = HpLocalizeManager.GetMessage("presentbox/confirm_received").message;
                string pTextItemAdd     = HpLocalizeManager.GetMessage("common/sent_to_present").message;
                HpDialogSingleItemReceived.SetText(pTextItemName, pTextItemAdd);
                HpDialogSingleItemReceived.SetItem(
                                            this.mbrExchangeItemData.master.distItemId,
                                            this.mbrExchangeItemData.master.distItemType,
                                            this.mbrExchangeItemData.master.distQuantity * this.mbrCurrentExchangeCount
                                            );
                HpDialogSingleItemReceived.SetCloseCallback(pOnCompleted);
                HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.SINGLE_ITEM_RECEVED);
            }
        }, param, CbOnError, null);
    }

    /// <summary>
    /// スカウト対象カードの上限解放が限界までいっているかどうかを判定する。
    /// </summary>
    /// <returns>
    /// 上限解放ができる場合にはfalse、できない場合にはtrueが返却される。
    /// </returns>
    private bool IsLimitBreakOverflowed()
    {
        int sCardId                 = this.mbrExchangeItemData.master.distItemId;
        int sDistIncreaseCount      = this.mbrExchangeItemData.master.distQuantity * this.mbrCurrentExchangeCount;
        int sMaxAddableUpCount      = 0;

        HpMasterCard pCardMaster    = HpMasterManager.GetMasterData<HpMasterCard>()[sCardId];
        int sMaxLimitBreaking       = pCardMaster.limitBreakingsMaxCount;

        HpUserCard pUserCard        = HpUserData.GetUserCards().SearchCardFromCardId(sCardId);

        if (pUserCard == null)
        {
            // With no copy owned, the allowance is one more than the maximum. Example: a maximum
            // of 4 gives 5.
            sMaxAddableUpCount = sMaxLimitBreaking+1;
        }
        else
        {
            // Example: a maximum of 4 with 2 breaks already gives 2, so distQuantity 1 with count
            // 3 (3 > 2) overflows.
            sMaxAddableUpCount = sMaxLimitBreaking - pUserCard.limitBreakingsCount;
        }
        return (sDistIncreaseCount > sMaxAddableUpCount);
    }


    /// <summary>
    /// 交換した素材アイテム分のアイテムをクライアント上で消費させる。
    /// </summary>
    /// <param name="pExchangeItem">交換アイテム情報</param>
    /// <param name="sCount">交換回数</param>
    private void ConsumeSourceItems(HpMasterExchangeItems pExchangeItem, int sCount)
    {
        HpDef.eMAJOR_ITEM eSrcItemType = HpDef.SearchItemMajorTypeEnum(pExchangeItem.srcItemType);
        int sSrcItemConsumeNum = pExchangeItem.srcQuantity * sCount;
        switch (eSrcItemType)
        {
            // Every user item whose master key id equals srcItemId is reduced by quantity × count.
            case HpDef.eMAJOR_ITEM.ITEM:
            case HpDef.eMAJOR_ITEM.MEDAL:
                // 素材がアイテムの場合
                HpUserItems pUserItems = HpUserData.GetUserItems();
                for (int i = 0; i < pUserItems.items.Count; ++i)
                {
                    HpUserItem pUserItem = pUserItems.items[i];
                    if (pUserItem.GetMasterItems().keyId == pExchangeItem.srcItemId)
                    {
                        pUserItem.SetQuantity(pUserItem.GetQuantity() - sSrcItemConsumeNum);
                    }
                }
                break;

            // Among points, only srcItemId 3 is deducted; other point ids and all other major
            // types are left unchanged.
            case HpDef.eMAJOR_ITEM.POINT:
                // 素材がポイントの場合
                switch (pExchangeItem.srcItemId)
                {
                    case 3:
                        // プロデュースポイントの場合
                        HpUserData.GetUserDataCommon().producePoint -= sSrcItemConsumeNum;
                        break;
                    default:
                        break;
                }
                break;

            default:
                break;
        }
    }


    /// <summary>
    /// Exchangeで予期せぬエラーが発生した場合に
    /// リロードさせるためのエラーダイアログを表示する
    /// </summary>
    /// <param name="pError">返却されたエラーデータ</param>
    /// <returns>エラー処理結果（ここで処理した場合はtrue、それ以外はfalseを返却する）</returns>
    bool CbOnError(HpAPIError pError)
    {
        // Only this action is handled here. Loading is paused and an error window is shown whose
        // OK button reloads the exchange screen. The back key gets an empty handler, so it does
        // nothing. Returning true stops further handling.
        if (pError.action == "FORCE_RELOAD_SCREEN")
        {
            HpLoadingManager.InternalPause();
            HpDialogErrorMessageWindow.SetTexts(pError.message);
            HpDialogCommonWindowBase.AddButton(false, "common/ok_button", () =>
            {
                //リロード
                HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.EXCHANGE,
                    HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            });
            HpDialogCommonWindowBase.SetOnPressBackKey(() =>
            {
            });
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.ERROR_MESSAGE_WINDOW, null, false);

            return true;
        }

        //以上のエラー以外だったので共有のエラー処理に投げますよ
        return false;
    }

}
