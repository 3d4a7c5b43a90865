using System;
using UnityEngine;

//------------------------------------------------------------
// マイページ
//------------------------------------------------------------
public class HpScreenMenu : MonoBehaviour
{
    //------------------------------
    #region 定数

    public const string c_KEY_SETTING_EXIST_FLAG = "isSettingAlreadyExists";
    public const string c_NAMESPACE_IN_LOCAL_DATA = "Transfer";

    private const int c_MAX_BATCH_NUM = 99;

    #endregion

    //------------------------------
    #region メンバー
    private static Action s_mbrCbOnStart;
    private static long s_mbrlatestVoiceDramaStartAt = 0;
    private static long s_mbrlatestUpdateItemPurchase = 0;
    public HpButtonEX profileBtn;
    public HpButtonEX shopBtn;
    public GameObject newShopBatch;
    public GameObject inSaleBalloon;
    public HpButtonEX idolFileBtn;
    public HpButtonEX storyBtn;
    public GameObject newStoryBatch;
    public HpButtonEX friendBtn;
    public UnityEngine.UI.Image friendBatch;
    public UnityEngine.UI.Text V_FRIEND_REQUESTED_NUM;
    public HpButtonEX medalBtn;
    public GameObject medalBatch;
    public HpButtonEX memorialCardBtn;
    public GameObject memorialBatch;
    public HpButtonEX itemListBtn;
    public HpButtonEX liveOptionBtn;
    public HpButtonEX systemBtn;
    public HpButtonEX songDataBtn;
    public HpButtonEX backUpBtn;
    public HpButtonEX supportBtn;
    public HpButtonEX helpBtn;
    public HpButtonEX titleBtn;
    public HpButtonEX exchangeButton;
    public GameObject exchangeBadge;

    private HpResponseFriendRequestedCount mbrResponseRequested;
    private bool mbrHasNewExcangeItem;

    #endregion

    public static HpScreenMenu I = null;

    //------------------------------
    #region 初期化・破棄

    void Awake()
    {
        I = this;
        HpLoadingManager.SetLoadingProcessOnAwake(cbLoading, true);
    }
    void OnDestroy()
    {
        I = null;
    }

    #endregion

    //------------------------------
    #region シーン処理

    // 起動時処理
    void Start()
    {
        ErrorCheck();

        // タイトルを設定する
        var pTitle = HpLocalizeManager.GetMessage("menu/title").message;
        var pParent = transform;

        HpUIScreenTitle.Load(pParent, pTitle, () =>
        {
            HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
        });

        // ヘッダー作成
        HpUIScreenHeader.Load(pParent, HpDef.eHEADER_TYPE.STANDARD);

        // グローバルメニューの作成
        HpGlobalMenu.Load(pParent);

        // ※ここからコールバックの登録
        // プロフィール
        profileBtn.OnClickUp(cbProfile);
        // ショップ
        shopBtn.OnClickUp(cbShop);
        // アイドルファイル
        idolFileBtn.OnClickUp(cbIdolFile);
        // アイドルストーリー
        storyBtn.OnClickUp(cbStory);
        // フレンド
        friendBtn.OnClickUp(cbFriend);
        // メダル設定
        medalBtn.OnClickUp(cbMedal);
        // メモリアルカード
        memorialCardBtn.OnClickUp(cbMemorialCard);
        // アイテムリスト
        itemListBtn.OnClickUp(cbItemList);
        // ライブオプション
        liveOptionBtn.OnClickUp(cbLiveOption);
        // システム設定
        systemBtn.OnClickUp(cbSystem);
        // 楽曲管理
        songDataBtn.OnClickUp(cbSongData);
        // 引き継ぎ設定
        backUpBtn.OnClickUp(cbBackUp);
        // サポート
        supportBtn.OnClickUp(cbSupport);
        // ヘルプ
        helpBtn.OnClickUp(cbHelp);
        // タイトル
        titleBtn.OnClickUp(cbTitle);
        // web交換
        exchangeButton.OnClickUp(cbExchange);

        //------------------------------
        var count = Mathf.Min(c_MAX_BATCH_NUM, mbrResponseRequested.requestedFriendshipsCount);
        friendBatch.gameObject.SetActive(count > 0);
        V_FRIEND_REQUESTED_NUM.text = count.ToString();

        if (HpPurchaseManager.HasSaleItem())
        {
            inSaleBalloon.SetActive(true);
            newShopBatch.SetActive(false);
        }
        else
        {
            inSaleBalloon.SetActive(false);
            newShopBatch.SetActive(HpDef.CheckIsUpdateItemPurchase(s_mbrlatestUpdateItemPurchase));
        }

        long latestVoiceDramaStartAt = HpLocalDataManager.Get<long>("VOICE_DRAMA_START_AT", 0L, string.Empty);
        newStoryBatch.SetActive(HpDef.IsExistNewIdolMemory() || s_mbrlatestVoiceDramaStartAt > latestVoiceDramaStartAt);

        var newMedalAchieved = HpLocalDataManager.Get<bool>("NEW_MEDAL_ACHIEVED", false, "MYPAGE_NEW_BATCH_FLAGS");
        medalBatch.SetActive(newMedalAchieved);

        var newMemorialAchieved = HpLocalDataManager.Get<bool>("NEW_MEMORIAL_ACHIEVED", false, "MYPAGE_NEW_BATCH_FLAGS");
        memorialBatch.SetActive(newMemorialAchieved);

        exchangeBadge.SetActive(mbrHasNewExcangeItem);

        HpUIAudioPlayer.PlayBgm(HpAcbManager.eBGM_CUE_ID.BGM0005_MYDESK_01, true, 0, 0.3f);

        if (s_mbrCbOnStart != null)
        {
            s_mbrCbOnStart();
            s_mbrCbOnStart = null;
        }
    }

    #endregion

    //------------------------------
    #region スタティック処理

    /// <summary>
    /// シーン開始時に呼ばれるコールバック
    /// </summary>
    /// <param name="cbOnStart"></param>
    public static void AddStartCallback( Action cbOnStart)
    {
        s_mbrCbOnStart += cbOnStart;
    }

    /// <summary>
    /// シーンに渡すデータを一括設定
    /// </summary>
    /// <param name="latestVoiceDramaStartAt"></param>
    /// <param name="lLatestUptatePurchaseItem"></param>
    public static void SetData(long latestVoiceDramaStartAt, long lLatestUptatePurchaseItem)
    {
        s_mbrlatestVoiceDramaStartAt = latestVoiceDramaStartAt;
        s_mbrlatestUpdateItemPurchase = lLatestUptatePurchaseItem;
    }

    #endregion

    //------------------------------
    #region Privateメソッド

    /// <summary>
    /// エラーチェック
    /// </summary>
    private void ErrorCheck()
    {
#if UNITY_EDITOR
#endif
    }

    #endregion

    //------------------------------------------------------------
    #region コールバック

    /// <summary>
    /// 「プロフィール」ボタン。
    /// </summary>
    private void cbProfile()
    {
        HpScreenProducer.SetInputParam(HpDef.GetUserID(), HpDef.eSCREENPATHTYPE.MENU);
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.PRODUCER, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    /// <summary>
    /// 「ショップ」ボタン
    /// </summary>
    private void cbShop()
    {
        HpScreenPurchaseShop.SetBackScreen(HpDef.eSCREENPATHTYPE.MENU);
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.PURCHASE_SHOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    /// <summary>
    /// 「アイドルファイル」ボタン
    /// </summary>
    private void cbIdolFile()
    {
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.IDOL_FILE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    /// <summary>
    /// 「アイドルストーリー」ボタン
    /// </summary>
    private void cbStory()
    {
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.STORY_FILE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    /// <summary>
    /// 「フレンド」ボタン。
    /// </summary>
    private void cbFriend()
    {
        HpScreenFriendList.ResetParameter();
        HpScreenFriendList.SetInputParameter(HpDef.eSCREENPATHTYPE.MENU);
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.FRIEND_LIST, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    private void cbMemorialCard()
    {
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MEMORIAL_CARD, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    /// <summary>
    /// 「メダル設定」ボタン。
    /// </summary>
    private void cbMedal()
    {
        HpScreenMedalSetting.SetPrevScreen(HpDef.eSCREENPATHTYPE.MENU);
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MEDAL_SETTING, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    /// <summary>
    /// 「アイテムリスト」ボタン
    /// </summary>
    private void cbItemList()
    {
        HpScreenItemList.SetPrevScreenPath(HpDef.eSCREENPATHTYPE.MENU);
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.ITEM_LIST, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    /// <summary>
    /// 「ライブオプション」ボタン。
    /// </summary>
    private void cbLiveOption()
    {
        var inputParam = new ZaldeTixSettingParamAtMenu();
        HpDialogLiveSetting.SetInputParam(inputParam);

        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.LIVE_OPTION);
    }

    /// <summary>
    /// 「システム設定」ボタン。
    /// </summary>
    private void cbSystem()
    {
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.SYSTEM_SETTINGS);
    }

    /// <summary>
    /// 「楽曲管理」ボタン。
    /// </summary>
    private void cbSongData()
    {
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.SONG_MANAGEMENT);
    }

    /// <summary>
    /// 「引き継ぎ設定」ボタン。
    /// </summary>
    private void cbBackUp()
    {
        var isSettingAlreadyExists = HpLocalDataManager.Get<bool>(c_KEY_SETTING_EXIST_FLAG, false, c_NAMESPACE_IN_LOCAL_DATA);

        if (isSettingAlreadyExists)
        {
            // 引き継ぐ設定があるよ 警告
            HpDialogMessageWindow.SetCodes("transfer/confirm_title", "transfer/confirm_description");

            HpDialogCommonWindowBase.AddButton(true, "common/ok_button", () =>
            {
                HpDialogCommonWindowBase.Close();
                HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.TRANSFER_SETTING);
            });

            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SM);
        }
        else
        {
            // 引き継ぎ設定ダイアログを開く
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.TRANSFER_SETTING);
        }
    }

    /// <summary>
    /// 「サポート」ボタン。
    /// </summary>
    private void cbSupport()
    {
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.SUPPORT, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    /// <summary>
    /// 「ヘルプ」ボタン
    /// </summary>
    private void cbHelp()
    {
        string url = HpDef.GetHelpBaseUrl();
        HpDialogWebViewInformation.SetParameter(url, "menu/help", false);
        HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.WEB_VIEW_INFORMATION);
    }

    /// <summary>
    /// 「タイトル」ボタン
    /// </summary>
    private void cbTitle()
    {
        HpUIManager.EnableTopBarrier(true);
        HpUIAudioPlayer.StopBgm(0.3f);
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.TITLE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    /// <summary>
    /// 「交換ボタン」
    /// </summary>
    private void cbExchange()
    {
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.EXCHANGE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    /// <summary>
    /// ローディング
    /// </summary>
    private void cbLoading()
    {
        HpAPIManager.ReqAPI<HpResponseFriendRequestedCount>(HpAPIDef.eAPITYPE.FRIEND_REQUESTED_COUNT,
        (pRes) =>
        {
            mbrResponseRequested = pRes;
            HpLoadingManager.SetProgress(0.3f, 1);
            LoadBGM();
        }, null, null, null);
    }

    private void LoadBGM()
    {
        HpUIAudioPlayer.RequestBgm(HpUIAudioPlayer.eBGM_TYPE.BGM, () =>
        {
            HpLoadingManager.SetProgress(0.6f, 1);
            FetchExchangeItemStatus();
        }, gameObject.name);
    }

    private void FetchExchangeItemStatus()
    {
        var domain = new HpScreenExchangeDomain();

        domain.Initialize(() =>
        {
            mbrHasNewExcangeItem = domain.HasUpdatedExchangeList();
            HpLoadingManager.SetProgress(1f, 1f);
            HpLoadingManager.EndLoading();
        });
    }

    #endregion
}
