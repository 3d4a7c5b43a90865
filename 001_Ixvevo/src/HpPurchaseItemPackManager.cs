/*
 * Requests the item-pack product list from the API, starts sprite downloads for every pack, and
 * calls the stored completion action once all downloads report back, or at once when the list is
 * empty. The response is kept so list rows can pull a pack by index and so the new-pack badge can
 * be computed. Viewed item-set ids are saved in local user data under one key, and a pack counts
 * as new until its id is in that list. The static instance is set in Awake and cleared in
 * OnDestroy, which also unloads the sprites. Initialize must have finished before SetItemPack or
 * the list UI reads the response.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using BestHTTP;

/// <summary>
/// アイテムパックの購入に関わる処理を管理するクラス
/// セーブデータの関係でここから能動的にリフレッシュはしない、
/// アイテムパック関連のInitializeはシーンが切り替わるタイミング(ex Home画面→ガシャ画面)で行うようにすること
/// </summary>
public class HpPurchaseItemPackManager : MonoBehaviour
{
    //================================================================================
    // Const
    //================================================================================
    /// <summary>
    /// 閲覧済みのアイテムセットのIDを保存するユーザデータのキー
    /// </summary>
    private const string c_VIEWED_SET_ID_KEY = "VIEWED_ITEM_PACK_DATA_KEY";

    //================================================================================
    // Reference - Begin
    //================================================================================
    /// <summary>
    /// 初期化完了時に呼ばれるイベント
    /// </summary>
    private Action mbrOnFinishInitialization;

    /// <summary>
    /// アイテムパックAPIのレスポンス
    /// </summary>
    private HpResponsePackageProducts mbrResponsePackageProducts;

    /// <summary>
    /// アイテムパック一覧UIのForgeObject
    /// </summary>
    private HpPurchaseItemPackScrollUI mbrItemPackScroll;

    /// <summary>
    /// 管理クラスのシングルトン
    /// </summary>
    public static HpPurchaseItemPackManager I = null;

    //================================================================================
    // MonoBehaviour - ここから
    //================================================================================
    /// <summary>
    /// Unityによって呼ばれる初期化処理
    /// </summary>
    private void Awake()
    {
        // If two instances wake, the later one overwrites this field; other scripts reach the
        // manager only through it.
        I = this;
    }

    /// <summary>
    /// オブジェクトの破棄時に呼ばれる処理
    /// </summary>
    private void OnDestroy()
    {
        // Nothing to unload when no API response has arrived yet.
        if (mbrResponsePackageProducts != null)
        {
            for (int i = 0; i < mbrResponsePackageProducts.packageProducts.Count; i++)
            {
                var product = mbrResponsePackageProducts.packageProducts[i];
                product.UnloadSprite();
                product.itemSet.UnloadSprite();

                // Sprites are released at three levels: the pack, its item set, and each item in
                // that set.
                for (int j = 0; j < product.itemSet.items.Length; j++)
                {
                    product.itemSet.items[j].UnloadSprite();
                }
            }
        }

        // Cleared after unloading, so callers see null once this manager is gone.
        I = null;
    }

    //================================================================================
    // MonoBehaviour - ここまで
    //================================================================================

    //================================================================================
    // Public Method - Begin
    //================================================================================
    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Initialize(Action pOnFinish)
    {
        // Only one pending completion action is kept; calling Initialize again before the response
        // arrives replaces it.
        mbrOnFinishInitialization = pOnFinish;

        // The result arrives in CbResponsePackageProducts; until then the previous response, or
        // null, stays in place.
        HpAPIManager.ReqAPI<HpResponsePackageProducts>(HpAPIDef.eAPITYPE.PACKAGE_PRODUCTS, this.CbResponsePackageProducts);
    }

    /// <summary>
    /// アイテムパック一覧UIに表示するアイテムのセット
    /// </summary>
    /// <param name="pItem">表示処理を行うオブジェクト</param>
    /// <param name="sItemIndex">表示するアイテム(=アイテムパック)のインデックス</param>
    public void SetItemPack(HpPurchaseItemPackScrollItem pItem, int sItemIndex)
    {
        // sItemIndex indexes the list after the sold-out sort in the response handler, so rows
        // near the end show the sold-out packs.
        pItem.SetItemPackData(mbrResponsePackageProducts.packageProducts[sItemIndex]);
    }

    /// <summary>
    /// アイテムパックAPIのレスポンスを取得する
    /// </summary>
    /// <returns>アイテムパックAPIのレスポンス</returns>
    public HpResponsePackageProducts GetResponsePackageProducts()
    {
        return mbrResponsePackageProducts;
    }

    /// <summary>
    /// 保持しているデータを更新する
    /// </summary>
    public void RefreshItemPackScrollList()
    {
        // Re-fetches from the API and, once loading ends, has the registered list UI rebuild its
        // rows; RegisterItemPackScrollList must have been called first.
        this.Initialize(mbrItemPackScroll.RefreshItemList);
    }

    /// <summary>
    /// アイテム一覧のScrollListをセットする
    /// </summary>
    /// <param name="pItemPackScroll"></param>
    public void RegisterItemPackScrollList(HpPurchaseItemPackScrollUI pItemPackScroll)
    {
        mbrItemPackScroll = pItemPackScroll;
    }

    /// <summary>
    /// 引数のアイテムセットのIDを閲覧済みリストに追加する
    /// </summary>
    public void RegisterViewItemSet(int sItemSetId)
    {
        var data = HpLocalDataManager.LoadUserClass<HpViewedItemPackDataStore>(HpPurchaseItemPackManager.c_VIEWED_SET_ID_KEY);
        if (data == null)
        {
            data = new HpViewedItemPackDataStore();
        }

        // Copied to a list so the id can be appended and then stored back as an array; an id
        // already present is not added again.
        List<int> currentIdList = data.viewedItemPackIds.ToList();

        if (!currentIdList.Contains(sItemSetId))
        {
            currentIdList.Add(sItemSetId);
        }
        data.viewedItemPackIds = currentIdList.ToArray();

        // Saved on every call, even when the id was already in the list.
        HpLocalDataManager.SaveUserClass(data, HpPurchaseItemPackManager.c_VIEWED_SET_ID_KEY);
    }

    /// <summary>
    /// 保持している物品セットの中に新規のものがあるかチェックする
    /// </summary>
    /// <returns>看板アイコンをつけるべきならtrue</returns>
    public bool HasNewItemSet()
    {
        // Uses the cached response, which stays null until the first API response arrives.
        return HpPurchaseItemPackManager.HasNewItemSet(mbrResponsePackageProducts);
    }

    /// <summary>
    /// 引数のアイテムセットのリストの中に新規アイテムセットが存在するかチェックする
    /// </summary>
    /// <param name="pResponse">アイテムパックAPIのレスポンス</param>
    /// <returns>存在したらtrue</returns>
    public static bool HasNewItemSet(HpResponsePackageProducts pResponse)
    {
        // Returns on the first pack whose id is not in the viewed list; each check reloads the
        // viewed data from local storage.
        for (int i = 0; i < pResponse.packageProducts.Count; i++)
        {
            if (HpPurchaseItemPackManager.IsNewItemSetId(pResponse.packageProducts[i].id))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 新しく配布されたアイテムセットかどうかを返す
    /// </summary>
    /// <param name="sItemSetId">アイテムセットのID</param>
    /// <returns>新しく配布されたセットならtrue</returns>
    public static bool IsNewItemSetId(int sItemSetId)
    {
        var data = HpLocalDataManager.LoadUserClass<HpViewedItemPackDataStore>(HpPurchaseItemPackManager.c_VIEWED_SET_ID_KEY);
        // With no saved data every id counts as new, so every pack gets the badge on first run.
        if (data == null)
        {
            // そもそもデータがないなら見たことないはず
            return true;
        }

        return !data.viewedItemPackIds.Contains(sItemSetId);
    }

    //================================================================================
    // Public Method - End
    //================================================================================

    //================================================================================
    // Private Method - Begin
    //================================================================================

    /// <summary>
    /// アイテムパックAPIのコールバック関数
    /// </summary>
    /// <param name="pResponse">アイテムパックAPIのレスポンス</param>
    private void CbResponsePackageProducts(HpResponsePackageProducts pResponse)
    {
        // Stored before loading starts so GetResponsePackageProducts already sees it; its list is
        // later replaced by the sorted one on this same object.
        mbrResponsePackageProducts = pResponse;
        // An empty list starts no loads, so the counter below would never reach the total; the
        // completion action is called here directly instead.
        if (!pResponse.packageProducts.Any())
        {
            if (mbrOnFinishInitialization != null)
            {
                mbrOnFinishInitialization.Invoke();
            }
            return;
        }

        // アイテムパックのテクスチャと、アイテムセット内のアイテムのテクスチャをダウンロード
        int sTotalLoadCount = pResponse.packageProducts.Count;
        // Shared counter captured by each load callback; with 3 packs, the action runs when the
        // third callback raises it to 3.
        int sLoadCompletedCount = 0;

        // After these loads start, the list is reordered with OrderBy on IsSoldOut, so packs that
        // are not sold out (false) come before sold-out ones (true); the scroll rows index this
        // order.
        for (int i = 0; i < pResponse.packageProducts.Count; i++)
        {
            pResponse.packageProducts[i].LoadSpriteAll(() =>
            {
                sLoadCompletedCount++;
                // The null check lets Initialize run without a completion action.
                if (sLoadCompletedCount >= sTotalLoadCount && mbrOnFinishInitialization != null)
                {
                    mbrOnFinishInitialization.Invoke();
                }
            });
        }

        // 残りが売り切れていると下に表示されるように
        pResponse.packageProducts = pResponse.packageProducts.OrderBy(pProduct => pProduct.IsSoldOut()).ToList();
    }
    //================================================================================
    // Private Method - End
    //================================================================================
}
