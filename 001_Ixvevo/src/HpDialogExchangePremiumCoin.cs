/*
 * Shows the result of a server-side exchange of one item into another, using state left in statics
 * by RequestReceiveTradeCoin. That method calls the exchange API and keeps the response. When
 * something was converted, it records the user's prior holding of item 1000 and reduces it by the
 * converted amount. HasExchange tells callers whether the dialog is worth showing; the dialog's
 * Start then fills names, icons and before/after counts and fires s_OnStart. OnDestroy clears all
 * three statics, so each display needs a fresh request.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ユースケース：「課金：プレミアムコイルをエナジーに交換」
/// 疎通先API：exchange_premium_coin
/// クラス名：HpDialogExchangePremiumCoin
/// 処理概要：何らかの処理が実行されるたびにプレーヤーにプレゼントされる、プレミアムコイルをエナジーに交換し、結果を表示する。
/// ※AP1.5よりテスト仕様として、課金の実装を仮設定することになったため、仮想プレミアムコインという概念を導入。要素はどちらも同一
/// </summary>
public class HpDialogExchangePremiumCoin : MonoBehaviour
{
    /// <summary>
    /// Holding of item 1000 read just before Reduce; it stays 0 when nothing was converted or the
    /// user has no such item.
    /// </summary>
    private static int s_VirtualPremiumCoinQuantity;
    public static System.Action s_OnStart;
    public HpDialog thisDialog;
    public HpButton closeButton;
    public Text disctiptionText;
    public Image beforeItemImage;
    public Image afterItemImage;
    public Text beforeItemName;
    public Text beforeItemCount;
    public Text afterItemName;
    public Text afterItemCount;

    private static HpResponseExchangePremiumCoin s_Response = null;

    private void Start()
    {
        ErrorCheck();
        SetCallback();
        SetTextAndImage();

        // Runs after the texts are set, so the callback sees a filled-in dialog.
        if (s_OnStart != null) s_OnStart();
    }

    private void OnDestroy()
    {
        s_Response = null;
        s_VirtualPremiumCoinQuantity = 0;
        s_OnStart = null;
    }

    private void ErrorCheck() { }

    /// <summary>
    /// 各種コールバックの定義
    /// </summary>
    private void SetCallback()
    {
        // バックボタンを有効化
        thisDialog.OnBackKeyPressed(thisDialog.CloseDialog);

        // CLOSEボタンにコールバックをセット
        closeButton.OnClickUp(thisDialog.CloseDialog);
    }

    private void SetTextAndImage()
    {
        HpMasterItems premiumCoinFactor = HpMasterItems.FindMasterItem(1000);
        HpMasterItems configCoinFactor = HpMasterItems.FindMasterItem(1001);

        // Icons arrive through callbacks; the null checks guard an Image that is unassigned or
        // already destroyed when the callback runs.
        premiumCoinFactor.GetSpriteIcon(delegate(Sprite sprite)
        {
            if (beforeItemImage != null)
                beforeItemImage.sprite = sprite;
        });
        configCoinFactor.GetSpriteIcon(delegate(Sprite sprite)
        {
            if (afterItemImage != null)
                afterItemImage.sprite = sprite;
        });

        //文言をセット
        disctiptionText.text =
            String.Format(HpLocalizeManager.GetMessage("premiumcoin/exchange_log").message, premiumCoinFactor.name, configCoinFactor.name);
        beforeItemName.text =
            String.Format(HpLocalizeManager.GetMessage("premiumcoin/user_possesion").message, premiumCoinFactor.name);
        afterItemName.text =
            String.Format(HpLocalizeManager.GetMessage("premiumcoin/rewarded").message, configCoinFactor.name);

        //数値をセット
        beforeItemCount.text = s_VirtualPremiumCoinQuantity.ToString();
        // Needs s_Response from a finished RequestReceiveTradeCoin, because OnDestroy sets it back
        // to null.
        afterItemCount.text = s_Response.convertedQuantity.ToString();
    }

    /// <summary>
    /// プレミアムコインの交換を行う。
    /// プレゼントの受け取り処理ということになっていれるが、プレミアムコインがエナジーに変わるのはログイン処理と言う裏方で行われている
    /// クライアントからこの処理は呼んでいない
    /// </summary>
    /// <param name="onFinished">API処理正常終了時</param>
    public static void RequestReceiveTradeCoin(Action onFinished)
    {
        HpAPIManager.ReqAPI<HpResponseExchangePremiumCoin>
            (HpAPIDef.eAPITYPE.EXCHANGE_PREMIUM_COIN,
                delegate(HpResponseExchangePremiumCoin pRes)
                {
                    s_Response = pRes;

                    // 交換が起こっていたら、プレミアムコインの手持ちからコインを減らしておく
                    if (s_Response.convertedQuantity > 0)
                    {
                        HpUserItems userItems = HpUserData.GetUserItems();
                        HpUserItem premiumCoin = userItems.NullableFind(1000);
                        if (premiumCoin != null)
                        {
                            // Example: a holding of 50 with convertedQuantity 30 records 50 as the
                            // before count and passes 30 to Reduce, so the dialog shows 50 and 30.
                            s_VirtualPremiumCoinQuantity = premiumCoin.GetQuantity();
                            premiumCoin.Reduce(s_Response.convertedQuantity);
                        }
                    }

                    // Called even when nothing was converted; only the bookkeeping above depends
                    // on the amount.
                    if (onFinished != null)
                        onFinished();
                });
    }

    public static bool HasExchange()
    {
        return (s_Response != null && s_Response.convertedQuantity > 0);
    }
}
