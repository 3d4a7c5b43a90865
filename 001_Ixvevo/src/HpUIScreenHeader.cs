/*
 * Drives the screen header shown at the top of a screen. Load picks a prefab by header type,
 * instantiates it under a parent and calls Init, which fetches the common user data and seeds the
 * AP and LP recovery timers from it. Each frame, Update measures wall-clock seconds since the
 * previous frame, advances both timers (recovered points are written straight into the user data
 * object) and then redraws through UpdateUI. The Set*UI methods keep last-shown values in cache
 * fields so most texts are rewritten only when a value changes. The stone purchase button goes
 * through an optional caller-supplied transition hook before switching to the purchase shop
 * screen.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using static HpDef;

/// <summary>
/// スクリーンヘッダーのUI view
/// </summary>    
public class HpUIScreenHeader : MonoBehaviour
{
    // 定数
    private const string c_MAX_STATUS = "MAX";
    // FULLプレハブのパス
    private const string c_PREFAB_PATH_FULL = "Prefab/HpUIScreenHeader";
    // STANDARDプレハブのパス
    private const string c_PREFAB_PATH_STANDARD = "Prefab/HpUIScreenHeader_Standard";
    // SAIKO LIVEプレハブのパス
    private const string c_PREFAB_PATH_SAIKO_LIVE = "Prefab/HpUIScreenHeader_Event";
    // EVENT TOP 一騎討ち
    private const string c_PREFAB_PATH_EVENT_TOP = "Prefab/HpUIScreenHeader_EventTop";
    // EVENTプレハブのパス
    private const string c_PREFAB_PATH_EVENT = "Prefab/HpUIScreenHeader_Event";
    // SHOPプレハブのパス
    private const string c_PREFAB_PATH_SHOP = "Prefab/HpUIScreenHeader_Shop";
    // PURCHASEプレハブのパス
    private const string c_PREFAB_PATH_PURCHASE = "Prefab/HpUIScreenHeader_Purchase";
    // EXCHANGEプレハブのパス
    private const string c_PREFAB_PATH_EXCHANGE = "Prefab/HpUIScreenHeader_Exchange";

    // ログプリフィックス
    private const string c_LOG_HEADER = "[HpUIScreenSaikoLiveHeader] ";

    // タイマー表示フォーマット
    private const string c_FORMAT_TIMER = "あと{0:00}:{1:00}";
    // 数値表示フォーマット
    private const string c_FORMAT_NUMERIC = "{0:#,0}";

    [Header("PlayerName")]

    // プレイヤー名
    [SerializeField]
    private Text textUserName;
    
    // プレイヤーレベル
    [Header("PLv")]
    [SerializeField]
    private Text textPLv;
    /// <summary>
    /// Shows experience within the current level as "current/needed", or the MAX label in
    /// colorMaxLv once there is no next level.
    /// </summary>
    [SerializeField]
    private Text textExpPercent;
    [SerializeField]
    private HpUIGauge gaugePLv;

    // AP
    [Header("AP")]
    [SerializeField]
    private Text textAPTime;
    [SerializeField]
    private Text textCurrentAP;
    [SerializeField]
    private Text textMaxAp;
    // MAX full
    [SerializeField]
    private Transform effectMaxApParent;
    /// <summary>
    /// Instantiated once in Start under effectMaxApParent. Its Animation is played from UpdateAP
    /// while AP is at or above its maximum.
    /// </summary>
    [SerializeField]
    private GameObject effectMaxApPrefab;
    [SerializeField]
    private HpUIGauge gaugeAP;
    [SerializeField]
    private HpUIGauge gaugeOverflowAp;
    // MAX時の色
    [SerializeField]
    private Color colorMaxLv = new Color(1.000f, 0.941f, 0.000f);
    // AP通常時の色
    [SerializeField]
    private Color colorNormalApText = new Color(1.000f, 1.000f, 1.000f);
    // AP最大値を超えた時の色
    [SerializeField]
    private Color colorMaxApText = new Color(1.000f, 0.941f, 0.000f);

    // LP
    [Header("LP")]
    [SerializeField]
    private Text textLPTime;
    [SerializeField]
    private Text textCurrentLP;
    [SerializeField]
    private Text textMaxLP;
    [SerializeField]
    private Color colorNormalLpText = new Color(1.000f, 1.000f, 1.000f);
    [SerializeField]
    private Color colorMaxLpText = new Color(1.000f, 0.941f, 0.000f);
    /// <summary>
    /// One icon per LP point. SetLPUI turns icon i on while lp is greater than i, so the list
    /// length sets how many points can be shown.
    /// </summary>
    [SerializeField]
    private List<HpButtonEX> textCurrentLPIcons = new List<HpButtonEX>();

    //---------------------------
    [Header("Producer Point")]
    [SerializeField]
    private Text textProducerPoint;
    
    //--------------------------- 
    [Header("Stone")]
    [SerializeField]
    private Text textStone;
    [SerializeField]
    private Text textStoneFree;
    [SerializeField]
    private Text textStonePaid;

    [SerializeField]
    private HpButtonEX buttonPurchaseStone;

    //--------------------------- 
    [Header("Event Live Level")]
    [SerializeField]
    private Text textLiveLevelMax;
    [SerializeField]
    private Text textLiveLevel;
    [SerializeField]
    private HpUIGauge gaugeLiveLevel;
    
    /// <summary>
    /// Optional. SetCoinsPossessionUI skips the refresh when this is not assigned.
    /// </summary>
    [Header("Event Live Level")]
    // コイン表示クラス
    [SerializeField]
    private HpUIHeaderCoin coinsView;

    /// <summary>
    /// Set by Init. SetLiveLevel acts only when this is EVENT_TOP.
    /// </summary>
    HpDef.eHEADER_TYPE mbrHeaderType; // Header種別

    // デフォルトの時間計測用
    DateTime mbrBeforeUpdateTime = DateTime.UtcNow;

    // Cache
    string mbrCacheUserName  = string.Empty;
    /// <summary>
    /// Last values written to the UI. -1 marks "not yet shown", so any non-negative value differs
    /// on the first UpdateUI pass and is written.
    /// </summary>
    int    mbrCacheLevel     = -1;
    int    mbrCacheExp       = -1;
    int    mbrCacheProducePoint = -1;
    int    mbrCacheStone     = -1;
    /// <summary>
    /// Seconds accumulated toward the next recovery: seeded in Init, grown by UpdateAP and
    /// UpdateLP, and reset to 0 after each recovery. Example: ap 10 of 12, 170 s stored, then a 400
    /// s delta gives 570 s, which is 3 whole 180 s intervals; 13 exceeds 12, so ap becomes 12. The
    /// timer resets to 0 and the 30 s past the third interval are dropped.
    /// </summary>
    double mbrCacheApRestSec = -1;
    double mbrCacheLpRestSec = -1;

    /// <summary>
    /// Caches for the AP and LP number texts only. Gauges, text colors and timer texts are set on
    /// every call.
    /// </summary>
    int cache_Ap    = -1;
    int cache_ApMax = -1;
    int cache_Lp    = -1;
    int cache_LpMax = -1;

    /// <summary>
    /// Fetched in Init. UpdateAP and UpdateLP write recovered points into it, and UpdateUI does
    /// nothing until it is set.
    /// </summary>
    HpUserDataCommon mbrUserDataCommon;    // 共通ユーザーデータ
    Animation        mbrEffectMaxAp = null;

    /// <summary>
    /// Receives ReqPurchase as its argument, so the hook decides when the purchase transition runs.
    /// </summary>
    System.Action<System.Action> mbrCbTransitionProcess = null; // スキップボタン等、遷移前に差し込む処理のコールバック
    
    /// <summary>
    /// Creates the full-AP effect and hides it. When the header is built through Load, Init has
    /// already run, because Load calls it right after Instantiate.
    /// </summary>
    void Start()
    {
        // エフェクト生成
        GameObject objEffect = GameObject.Instantiate(effectMaxApPrefab);
        mbrEffectMaxAp = objEffect.GetComponent<Animation>();
        // Passing false keeps the prefab's local layout relative to the new parent.
        objEffect.transform.SetParent(effectMaxApParent, false);
        mbrEffectMaxAp.gameObject.SetActive(false);
    }

    /// <summary>
    ///  Update
    /// </summary>
    void Update()
    {
        // 前回のUpdateからの経過時間を出しておく
        double dDeltaTime = (DateTime.UtcNow - mbrBeforeUpdateTime).TotalSeconds;

        // Apの更新
        UpdateAP(dDeltaTime);

        // Lpの更新
        UpdateLP(dDeltaTime);

        // 時間計測をUpdate処理の最後で更新しておく
        mbrBeforeUpdateTime = DateTime.UtcNow;

        // ユーザー情報は動的に更新させたい
        UpdateUI();
    }

    /// <summary>
    /// Header 初期化
    /// </summary>
    void Init(HpDef.eHEADER_TYPE eHeaderType = HpDef.eHEADER_TYPE.FULL, System.Action<System.Action> cbTransitionProcess = null)
    {
        mbrHeaderType = eHeaderType;
        mbrCbTransitionProcess = cbTransitionProcess;

        // 初期化
        CheckInitObjects();

        // Reset here so the first Update after Init counts only time elapsed since Init.
        mbrBeforeUpdateTime = DateTime.UtcNow;

        mbrUserDataCommon = HpUserData.GetUserDataCommon();

        // The timers resume from the rest seconds held in the user data instead of 0, so the first
        // countdown reflects progress already made.
        mbrCacheApRestSec = mbrUserDataCommon.GetApRestSec();
        mbrCacheLpRestSec = mbrUserDataCommon.GetLpRestSec();

        // UI表示
        UpdateUI();

        // UIにコールバックを登録
        buttonPurchaseStone.OnClickUp(CbPressPurchaseStoneButton);

        if (mbrHeaderType == HpDef.eHEADER_TYPE.SAIKO_LIVE) {
        }

    }

    /// <summary>
    /// UI更新
    /// </summary>
    void UpdateUI()
    {
        // Userデータがない時は処理しない
        if (mbrUserDataCommon == null) {
            return;
        }

        // AP and LP are drawn first so their texts reflect recovery from the same Update.
        SetAPUI();
        SetLPUI();
        SetUserNameUI();
        SetPlayerLvUI();
        SetProducerPointUI();
        SetStoneUI();
        SetCoinsPossessionUI();
    }

    /// <summary>
    /// 必要なものの初期化
    /// </summary>
    void CheckInitObjects()
    {
        if (mbrHeaderType == HpDef.eHEADER_TYPE.FULL) {

        } else if (mbrHeaderType == HpDef.eHEADER_TYPE.SAIKO_LIVE) {

        } else if (mbrHeaderType == HpDef.eHEADER_TYPE.EVENT_TOP) {

        }
    }

    /// <summary>
    /// AP情報の更新
    /// </summary>
    void UpdateAP(double dDeltaTime)
    {
        // AP総量を超えていなければ
        if (mbrUserDataCommon.ap < mbrUserDataCommon.apMax)
        {
            // 時間を加算
            mbrCacheApRestSec += dDeltaTime;

            // 経過時間が回復時間(3分)以上だったらAPを回復する
            if (mbrCacheApRestSec >= 180d)
            {
                // 戻ってきた時間を加算する
                int recoverAp = (int)(mbrCacheApRestSec / 180d);

                // recoverAp加えて apMaxを超える時間は回復しない
                if (mbrUserDataCommon.ap + recoverAp > mbrUserDataCommon.apMax) {

                    // AP Max
                    mbrUserDataCommon.ap = mbrUserDataCommon.apMax;
                } else {
                    // AP + recoverAp
                    mbrUserDataCommon.ap += recoverAp;
                }

                // Sec情報を初期化
                mbrCacheApRestSec = 0;

            }
        } else {
            // AP is at or above its max: the effect is activated and restarted whenever its
            // animation has stopped, so it loops for as long as AP stays full. No time accumulates
            // in this branch.
            if (!mbrEffectMaxAp.isPlaying) {
                mbrEffectMaxAp.gameObject.SetActive(true);
                mbrEffectMaxAp.Play();
            }
        }
    }

    /// <summary>
    /// LP情報の更新
    /// </summary>
    void UpdateLP(double dDeltaTime)
    {
        // LP総量を超えていなければ
        if (mbrUserDataCommon.lp < mbrUserDataCommon.lpMax)
        {
            // 時間を加算
            mbrCacheLpRestSec += dDeltaTime;

            // 30 Minutes
            if (mbrCacheLpRestSec >= 1800d)
            {
                // LPを加算する
                int recoverLp = (int)(mbrCacheLpRestSec / 1800d);
                // Whole 1800 s intervals become LP, capped at lpMax. Example: 3700 s stored with
                // lp 4 of 5 gives 2 intervals; 6 exceeds 5, so lp becomes 5. The timer then resets
                // to 0 and the leftover 100 s are dropped.
                if (mbrUserDataCommon.lp + recoverLp > mbrUserDataCommon.lpMax) {
                    mbrUserDataCommon.lp = mbrUserDataCommon.lpMax;
                } else {
                    mbrUserDataCommon.lp += recoverLp;
                }

                // Sec情報を初期化
                mbrCacheLpRestSec = 0;
            }
        }

    }

    /// <summary>
    /// サーバータイマー表記を「あと　00:00」にして返す　0<=dTimerのみ対応
    /// </summary>
    /// <returns>The string for time.</returns>
    string FormatStringForTime(double dTimer)
    {
        // （境界線を正しい状態にするために微小加算）
        dTimer++;

        // Minutes and seconds are floored after adding 1 s. So 179.5 s remaining shows あと03:00 and
        // 0.1 s shows あと00:01, and a running countdown never reads 00:00.
        string result = string.Format(c_FORMAT_TIMER, Mathf.Floor((float)dTimer / 60), Mathf.Floor((float)dTimer % 60));

        return result;
    }

    /// <summary>
    /// Returns the parent of effectMaxApParent, one level above the effect's own parent.
    /// </summary>
    public GameObject GetApComponentsContainer()
    {
        // Apの表示部全体を管理している親オブジェクトを取る
        return effectMaxApParent.transform.parent.gameObject;
    }

    /// <summary>
    /// UserName UI set
    /// </summary>
    void SetUserNameUI()
    {
        if (mbrCacheUserName != mbrUserDataCommon.name) {

            // The text is optional for some header prefabs. The cache is updated either way, so an
            // unchanged name is not compared again.
            if (textUserName != null) {
                textUserName.text = mbrUserDataCommon.name;
            }

            mbrCacheUserName = mbrUserDataCommon.name;
        }
    }

    /// <summary>
    /// Player Level UI set
    /// </summary>
    void SetPlayerLvUI()
    {
        // プレイヤーレベル
        if (mbrCacheLevel != mbrUserDataCommon.level) {
            textPLv.text = mbrUserDataCommon.level.ToString();
            mbrCacheLevel = mbrUserDataCommon.level;
        }

        // Example: 30 exp into a level that needs 120 gives a gauge rate of 0.25 and the text
        // "30/120". When the next-level requirement is 0 or less, the rate stays 1.0 and the gauge
        // is filled.
        if (mbrCacheExp != mbrUserDataCommon.exp) {
            // レベル内経験値割合
            float fRate = 1.0f;

            // 現在レベルの経験値
            float fCurrentLvExp = mbrUserDataCommon.CalculateExpFromCurrentLevel();

            // 次のレベルまで必要な経験値
            float fNextLvExp = mbrUserDataCommon.CalculateNextLevelExp();

            if (fNextLvExp > 0f)
            {
                // ゲージ割合
                fRate = fCurrentLvExp / fNextLvExp;
                textExpPercent.text = string.Format("{0}/{1}", fCurrentLvExp, fNextLvExp);
            }
            else
            {
                textExpPercent.text = HpUIScreenHeader.c_MAX_STATUS;
                textExpPercent.color = colorMaxLv;
            }

            gaugePLv.UpdateGauge(fRate);
            mbrCacheExp = mbrUserDataCommon.exp;
        }
    }

    /// <summary>
    /// AP ui
    /// </summary>
    void SetAPUI()
    {
        // Gauge ratio is ap/apMax, e.g. 45/60 = 0.75. The ratio exceeds 1 when ap is above apMax.
        float ratio = (float)mbrUserDataCommon.ap / (float)mbrUserDataCommon.apMax;

        gaugeAP.UpdateGauge(ratio);
        gaugeOverflowAp.UpdateGauge(0f);

        if (cache_Ap != mbrUserDataCommon.ap) {
            cache_Ap = mbrUserDataCommon.ap;
            textCurrentAP.text = cache_Ap.ToString();
        }
        if (cache_ApMax != mbrUserDataCommon.apMax) {
            cache_ApMax = mbrUserDataCommon.apMax;
            textMaxAp.text = cache_ApMax.ToString();
        }
        // The overflow color is used only when ap is strictly above apMax. Exactly full keeps the
        // normal color, while the timer below shows MAX.
        textCurrentAP.color = mbrUserDataCommon.apMax < mbrUserDataCommon.ap ? colorMaxApText : colorNormalApText;

        // AP満タンなら回復時間表示は"MAX"
        if (mbrUserDataCommon.apMax <= mbrUserDataCommon.ap) {
            textAPTime.text = c_MAX_STATUS;
        } else {
            // AP残り回復時間
            textAPTime.text = FormatStringForTime(180d - mbrCacheApRestSec);
        }
    }

    /// <summary>
    /// LP ui
    /// </summary>
    void SetLPUI()
    {
        // Example: lp 3 with five icons lights icons 0 to 2 and switches off icons 3 and 4.
        for (var i = 0; i < textCurrentLPIcons.Count; i++) {
            textCurrentLPIcons[i].SwitchToggle(mbrUserDataCommon.lp > i);
        }

        if (cache_Lp != mbrUserDataCommon.lp) {
            cache_Lp = mbrUserDataCommon.lp;
            textCurrentLP.text = cache_Lp.ToString();
        }
        if (cache_LpMax != mbrUserDataCommon.lpMax) {
            cache_LpMax = mbrUserDataCommon.lpMax;
            textMaxLP.text = cache_LpMax.ToString();
        }
        // Same rule as for AP: the overflow color applies only when lp is strictly above lpMax.
        textCurrentLP.color = mbrUserDataCommon.lpMax < mbrUserDataCommon.lp ? colorMaxLpText : colorNormalLpText;

        // LP満タンなら回復時間表示は"MAX"
        if (mbrUserDataCommon.lpMax <= mbrUserDataCommon.lp) {
            textLPTime.text = c_MAX_STATUS;
        } else {
            // LP回復時間表示更新
            textLPTime.text = FormatStringForTime(1800d - mbrCacheLpRestSec);
        }
    }

    void SetProducerPointUI()
    {
        // プロデュースポイントUI
        if (mbrCacheProducePoint != mbrUserDataCommon.producePoint) {
            // The {0:#,0} format adds group separators from the current culture, e.g. 12345
            // becomes 12,345.
            textProducerPoint.text = string.Format(c_FORMAT_NUMERIC, mbrUserDataCommon.producePoint);
            mbrCacheProducePoint = mbrUserDataCommon.producePoint;
        }
    }
    
    /// <summary>
    /// 所持石UIセット
    /// </summary>
    void SetStoneUI()
    {
        // 今の所持石数を計算する
        int nowStone = mbrUserDataCommon.GetTotalStone();

        // The paid and free breakdown texts are optional per prefab and are written only inside
        // this total-changed check.
        if (mbrCacheStone != nowStone) {
            // カウント
            textStone.text = string.Format(c_FORMAT_NUMERIC, nowStone);
    
            mbrCacheStone = nowStone;

            if (textStonePaid != null) {
                // インゲーム石
                textStonePaid.text = string.Format(c_FORMAT_NUMERIC, mbrUserDataCommon.paidStone);

            }
            if (textStoneFree != null) {
                // プレゼント石
                textStoneFree.text = string.Format(c_FORMAT_NUMERIC, mbrUserDataCommon.freeStone);

            }
        }
    }

    /// <summary>
    /// サイコーLIVEレベル更新
    /// </summary>
    public void SetLiveLevel(int sCurrentLevel, float fExpRate, bool bIsLevelMax = false)
    {
        // Only the EVENT_TOP prefab carries the live-level widgets, so other header types ignore
        // this call.
        if (mbrHeaderType != HpDef.eHEADER_TYPE.EVENT_TOP) return;

        // ゲージ計算
        gaugeLiveLevel.UpdateGauge(fExpRate);

        // The level number and the MAX label are shown one at a time. The number text is rewritten
        // only when not at max.
        textLiveLevel.gameObject.SetActive(!bIsLevelMax);

        textLiveLevelMax.gameObject.SetActive(bIsLevelMax);

        if (!bIsLevelMax) {
            textLiveLevel.text = sCurrentLevel.ToString();
        }     
    }

    /// <summary>
    /// 宝石購入ボタンのSetActive
    /// </summary>
    public void SetActivePurchaseStoneButton(bool bActive)
    {
        // Only toggles visibility. The click handler registered in Init stays attached.
        buttonPurchaseStone.gameObject.SetActive(bActive);
    }

    /// <summary>
    /// コイン所持数UIセット
    /// </summary>
    void SetCoinsPossessionUI()
    {
        // Unlike the other Set*UI methods there is no cache here, so the coin view is asked to
        // refresh on every UpdateUI call.
        if (coinsView == null) return;

        coinsView.UpdatePossessionInfo();
    }

    /// <summary>
    /// グレードボタンコールバック
    /// </summary>
    void CbGrade()
    {
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.SAIKO_LIVE_GRADE_REWARD, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    /// <summary>
    /// 宝石購入ボタンコールバック
    /// </summary>
    void CbPressPurchaseStoneButton()
    {
        // With a hook, ReqPurchase is passed in as the continuation, and the shop opens only when
        // the hook invokes it.
        if (mbrCbTransitionProcess != null) {
            // 遷移前に挟む処理が存在する場合、実行してから遷移処理を行う
            mbrCbTransitionProcess(ReqPurchase);
        } else {
            // なければ即時リクエスト
            ReqPurchase();
        }
    }

    /// <summary>
    /// 購入リクエスト
    /// </summary>
    void ReqPurchase() {

        // 戻り先のスクリーン情報
        HpDef.eSCREENPATHTYPE cache = HpUIManager.GetCurrentScreenPathType();

        // Stays null unless the purchase is started from the producer screen.
        System.Action cbOption = null;

        // プロデュースしている人を取得する
        uint userId = HpScreenProducer.GetDisplayedUserId();

        // userId is read before the screen changes and captured by the closure. When the user
        // returns from the shop, the producer screen is set up again for the same user with MENU
        // as its back target.
        if (cache == HpDef.eSCREENPATHTYPE.PRODUCER) {
            cbOption = () => {
                // 設定しているデータを再設定
                HpScreenProducer.SetInputParam(userId, HpDef.eSCREENPATHTYPE.MENU);
            };
        }

        // The back screen is registered before the screen request, so the shop knows where to
        // return.
        HpScreenPurchaseShop.SetBackScreen(cache, cbOption);

        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.PURCHASE_SHOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    public static HpUIScreenHeader Load(Transform pParent, HpDef.eHEADER_TYPE eHeaderType = HpDef.eHEADER_TYPE.FULL, System.Action<System.Action> cbTransitionProcess = null)
    {
        string strLoadPath = string.Empty;

        // Unknown header types fall back to the FULL prefab. EVENT loads through the SAIKO_LIVE
        // constant, which holds the same path as the EVENT constant.
        switch(eHeaderType) {
            case HpDef.eHEADER_TYPE.FULL:
                strLoadPath = c_PREFAB_PATH_FULL;
                break;

            case HpDef.eHEADER_TYPE.STANDARD:
                strLoadPath = c_PREFAB_PATH_STANDARD;
                break;

            case HpDef.eHEADER_TYPE.SAIKO_LIVE:
                strLoadPath = c_PREFAB_PATH_SAIKO_LIVE;
                break;
                
            case HpDef.eHEADER_TYPE.EVENT_TOP:
                strLoadPath = c_PREFAB_PATH_EVENT_TOP;
                break;

            case HpDef.eHEADER_TYPE.EVENT:
                strLoadPath = c_PREFAB_PATH_SAIKO_LIVE;
                break;

            case HpDef.eHEADER_TYPE.SHOP:
                strLoadPath = c_PREFAB_PATH_SHOP;
                break;

            case HpDef.eHEADER_TYPE.PURCHASE:
                strLoadPath = c_PREFAB_PATH_PURCHASE;
                break;

            case HpDef.eHEADER_TYPE.EXCHANGE:
                strLoadPath = c_PREFAB_PATH_EXCHANGE;
                break;

            default:
                // 何が起きても作れるようにはしておこう
                strLoadPath = c_PREFAB_PATH_FULL;
                break;
        }

        // Resources.Load returns null when no asset exists at the path, so each path must match an
        // asset under a Resources folder.
        var _PrefabDialog = (GameObject)Resources.Load(strLoadPath);
        var _Dialog = GameObject.Instantiate(_PrefabDialog);

        // 親要素を割り当てる
        _Dialog.transform.SetParent(pParent, false);

        // Anchors are forced to the center regardless of what the prefab itself sets.
        RectTransform rt = _Dialog.GetComponent<RectTransform>();
        rt.anchorMin = new Vector2(0.5f, 0.5f);
        rt.anchorMax = new Vector2(0.5f, 0.5f);

        // Init runs synchronously here, before Unity calls Start on the new object, so the user
        // data and callbacks exist before the first Update.
        HpUIScreenHeader pUIDialog = _Dialog.GetComponent<HpUIScreenHeader>();

        // 初期化する
        pUIDialog.Init(eHeaderType, cbTransitionProcess);

        return pUIDialog;
    }
}
