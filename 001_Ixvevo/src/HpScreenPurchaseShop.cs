/*
 * Runs the purchase shop screen, which holds the Mstar page and the item-pack page in one
 * HpSwitchList and switches between them with two toggle buttons. HpLoadingManager drives loading
 * by calling cbOnLoading, which starts both page managers with CountLoaded as their finish
 * callback; loading ends once both have reported. Other screens set static state before opening
 * it: where Back leads, an optional callback run on Back, and the page to show first. OnDestroy
 * clears the callback and resets an unset initial page to Mstar for the next visit.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 購入ショップシーンを司る
/// </summary>
public class HpScreenPurchaseShop : MonoBehaviour
{
    /// <summary> 初期化スクリーンの数 </summary>
    private const int c_InitializeScreenCount = 2;

    /// <summary>
    /// 購入ショップの画面種類
    /// </summary>
    public enum eShopKind
    {
        /// <summary>
        /// The numeric values double as indexes into switchList: MSTAR is 0 and ITEM_PACK is 1.
        /// </summary>
        MSTAR,
        ITEM_PACK,
        NONE,
    }

    public static HpScreenPurchaseShop I;

    /// <summary> 戻るボタン押下時に呼ばれるコールバック </summary>
    private static Action s_Callback;

    /// <summary> 最初に表示する画面種類 </summary>
    private static eShopKind s_InitialScreenKind;

    public Text messageText;

    // SCTLとFSL
    public HpButtonEX sctlButton;
    public HpButtonEX fslButton;

    // 獲得石数確認ボタン
    public HpButtonEX confirmPossessionStar;

    // 購入バナー(切換ボタン)
    public HpButtonEX switchPurchaseMstarButton;
    public HpButtonEX switchPurchaseItemPackButton;

    // 画面切換管理クラス
    public HpSwitchList switchList;

    // 画面管理クラス
    public HpPurchaseMstarManager purchaseMstarManager;
    public HpPurchaseItemPackManager purchaseItemPackManager;

    // アイテムパックに新しいアイテムがあることを示す風船
    public GameObject newItemPackBalloon;

    /// <summary>現在の画面種類</summary>
    public eShopKind currentScreenKind = eShopKind.NONE;
    /// <summary>
    /// Stays MENU until SetBackScreen changes it, and keeps its last value across visits because
    /// OnDestroy clears only the callback.
    /// </summary>
    private static HpDef.eSCREENPATHTYPE s_BackScreen = HpDef.eSCREENPATHTYPE.MENU;

    /// <summary> ロードしたスクリーンの数 </summary>
    private int mbrLoadCount;


    private void Awake()
    {
        I = this;
        // cbOnLoading is handed to the loading manager here, so the page managers start loading
        // from its side rather than from Start.
        HpLoadingManager.SetLoadingProcessOnAwake(cbOnLoading, true);
    }

    private void Start()
    {
        ErrorCheck();
        HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.BGM, gameObject.name, HpAcbManager.eBGM_CUE_ID.BGM0019_SHOP);

        HpUIScreenTitle.Load(transform, "shop/title", cbOnClickUpBackButton, HpDef.eSCREEN_TITLE_TYPE.STANDARD);
        HpUIScreenHeader sHeader = HpUIScreenHeader.Load(transform, HpDef.eHEADER_TYPE.PURCHASE);
        sHeader.SetActivePurchaseStoneButton(false);
        HpGlobalMenu.Load(transform);

        //--SCTLボタン
        sctlButton.OnClickUp(cbOnClickUpSCTLButton);
        //--FSLボタン
        fslButton.OnClickUp(cbOnClickUpFSLButton);
        //--獲得石数確認ボタン
        confirmPossessionStar.OnClickUp(cbOnClickUpConfirmPossessionStarButton);

        //--ショップ画面切替えボタン
        switchPurchaseMstarButton.OnClickUp(() => { SwitchScreen(eShopKind.MSTAR); });
        switchPurchaseItemPackButton.OnClickUp(() => { SwitchScreen(eShopKind.ITEM_PACK); });

        //--初期表示するショップスクリーンを指定
        currentScreenKind = s_InitialScreenKind;

        // 誕生日が未登録の場合はMSTAR画面を表示する
        if (!purchaseMstarManager.IsUserBirthdayRegistered())
        {
            // Without a birthday the Mstar page is forced, because its Start opens the birthday
            // dialog that gates the product list.
            currentScreenKind = eShopKind.MSTAR;
        }
        switchList.SetIndex((int)currentScreenKind);
        UpdateSwichButtonState();

        // アイテムパック新アイテムバルーン表示指定
        newItemPackBalloon.SetActive(purchaseItemPackManager.HasNewItemSet());

        //--画面自体はスイッチアウトが完了していてもここから１秒程はスイッチ中として扱われてるので、アクセス禁止
        switchList.OnSwitchOutStart += () =>
        {
            // The top barrier blocks input from the start of a switch-out until the switch-in
            // ends.
            HpUIManager.EnableTopBarrier(true);
        };
        switchList.OnSwitchInEnd += () =>
        {
            HpUIManager.EnableTopBarrier(false);
        };
    }

    private void OnDestroy()
    {
        // Back sets NONE, so after leaving by Back the next visit opens on Mstar unless
        // SetInitailScreenKind picks another page.
        if (s_InitialScreenKind == eShopKind.NONE)
        {
            s_InitialScreenKind = eShopKind.MSTAR;
        }
        // The Back callback lasts a single visit; later visits need SetBackScreen again.
        s_Callback = null;
        I = null;
    }

    /// <summary>
    /// 戻るボタンでgashaトップに戻るか
    /// aboutトップに戻れるようにする。
    /// </summary>
    /// <param name="eBackScreen"></param>
    public static void SetBackScreen(HpDef.eSCREENPATHTYPE eBackScreen, Action pCallback = null)
    {
        s_BackScreen = eBackScreen;
        s_Callback = pCallback;
    }

    /// <summary>
    /// 最初に表示するショップスクリーンを指定
    /// </summary>
    public static void SetInitailScreenKind(eShopKind eKind)
    {
        s_InitialScreenKind = eKind;
    }

    /// <summary>
    /// 購入アイテム画面切替ボタン
    /// </summary>
    public void SwitchScreen(eShopKind eKind)
    {
        // Pressing the toggle of the page already shown does nothing.
        if (currentScreenKind == eKind)
        {
            // 現在の画面を変更されて無ければ画面切換処理を抜ける
            return;
        }

        var messageKey = string.Empty;

        // アイテムパック画面表示されたらアイテムパック紹介文を表示
        if (eKind == eShopKind.ITEM_PACK)
        {
            messageKey = "supporter/shop_itempack_comment";
        }
        // m♭star画面が表示されたらm♭star紹介文を表示
        else
        {
            messageKey = "supporter/shop_comment";
        }

        // The supporter message changes to the intro text of the page being opened; every kind
        // other than ITEM_PACK uses the Mstar text.
        messageText.text = HpLocalizeManager.GetMessage(messageKey).message;
        currentScreenKind = eKind;
        //--画面切替え
        switchList.SwitchScreen((int)eKind);

        // 各ボタンの有効状態を更新
        UpdateSwichButtonState();
    }

    /// <summary>
    /// 切替えボタンの状態を現在のショップ画面の状態に合わせて更新
    /// </summary>
    private void UpdateSwichButtonState()
    {
        switchPurchaseMstarButton.SwitchToggle(currentScreenKind == eShopKind.MSTAR);
        switchPurchaseItemPackButton.SwitchToggle(currentScreenKind == eShopKind.ITEM_PACK);
    }

    //--Errorチェック
    private void ErrorCheck()
    {

    }

    /// <summary>
    /// ロードカウント
    /// </summary>
    private void CountLoaded()
    {
        // Each of the two page managers calls this once: the first call reports 1 of 2, and the
        // second reports 2 of 2 and ends loading.
        mbrLoadCount++;
        HpLoadingManager.SetProgress(mbrLoadCount, c_InitializeScreenCount);
        if (mbrLoadCount >= c_InitializeScreenCount)
        {
            HpLoadingManager.EndLoading();
        }
    }

    /// <summary>
    /// ロード処理
    /// </summary>
    private void cbOnLoading()
    {
        //--MSTAR製品初期化
        purchaseMstarManager.InitializePurchaseItems(CountLoaded);

        //--アイテムパック製品初期化
        purchaseItemPackManager.Initialize(CountLoaded);
    }

    //--クリックアップ「< 」戻る
    public void cbOnClickUpBackButton()
    {
        // 戻るボタン等の場合のみコールバックを呼ぶ
        if (null != s_Callback)
        {
            // The callback runs before the screen request. The initial page is then set to NONE so
            // OnDestroy resets it to Mstar.
            s_Callback();
        }
        HpUIManager.ReqScreen(s_BackScreen, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
        s_InitialScreenKind = eShopKind.NONE;
    }

    #region SCTLとFSL

    //--クリックアップ「特定商品取引法に基づく表記」
    private void cbOnClickUpSCTLButton()
    {
        // The button stays disabled until the callback passed along re-enables it, so repeated
        // taps cannot request the dialog again in the meantime.
        sctlButton.enabled = false;
        HpDef.ReqActOnSctDialog(() =>
        {
            sctlButton.enabled = true;
        });
    }

    //--クリックアップ「資金決裁サービスに関する法律に基づく表記」
    private void cbOnClickUpFSLButton()
    {
        // Same guard as the SCTL button, for the payment services notice.
        fslButton.enabled = false;
        HpDef.ReqPaymentServicesAct(() =>
        {
            fslButton.enabled = true;
        });
    }

    //--クリックアップ「獲得石数確認」
    private void cbOnClickUpConfirmPossessionStarButton()
    {
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.CONFIRM_POSSESSION_STAR);
    }

    #endregion
}
