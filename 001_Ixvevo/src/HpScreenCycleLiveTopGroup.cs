/*
 * Acts as the shared host for the cycle event's party-live screens: set list, song list and
 * pre-live screen. It switches between them through one HpSwitchList and exposes itself through
 * the static I. The static fields carry input across scene reloads. Awake creates the data
 * manager, whose loading sequence later reads s_RequestWorkEnd, and picks the first screen from
 * s_EnableSetIndex and s_NextScreen. Start stores SONGLIST as the resume index under the
 * "CYCLE_LIVE_TOP" local-data group and hooks the back key at the end of each switch-in. Idol and
 * kizuna models loaded from local data let CheckIsKizunaPerforamnce answer without a request.
 */
#pragma warning disable 0649
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ライブトップ画面の親クラス　楽曲リスト　セットリスト　ライブトップ　そのたにデータ保管
/// </summary>
public class HpScreenCycleLiveTopGroup : MonoBehaviour
{
    //------------------------------------
    //staticデータはここに記載しないとイベント演出後の復帰でロストする
    public static HpRequestWorkEnd s_RequestWorkEnd;
    public static int s_QuestId;
    public static int s_DeckIndex;
    public static List<HpMotivation> s_MotivationList;
    public static bool s_EnableSetIndex;
    public static int s_NextScreen;
    /// <summary>
    /// ライブのレベル
    /// </summary>
    public static int s_LiveLevel = 0;
    //------------------------------------

    /// <summary>
    /// 親クラスのインスタンス
    /// </summary>
    public static HpScreenCycleLiveTopGroup I;

    /// <summary>
    /// 開始時コールバック
    /// </summary>
    public static System.Action s_OnStart;

    /// <summary>
    /// HpScreenクラス
    /// </summary>
    public HpScreen thisScreen;

    /// <summary>
    /// 切り替えリスト　楽曲リスト　セットリスト　ライブ前画面を切り替える
    /// </summary>
    public HpSwitchList switchList;

    /// <summary>
    /// 背景画像
    /// </summary>
    public Image background;

    /// <summary>
    /// 共有データ
    /// </summary>
    public HpScreenCyclePartyLiveDataManager dataManager;

    /// <summary>
    /// ローカルから取得したアイドルモデル
    /// </summary>
    private HpWorkPartIdolModel[] mbrIdolModels;

    /// <summary>
    /// ローカルから取得した絆モデル
    /// </summary>
    private HpWorkPartKizunaModels mbrKizunaModels;

    /// <summary>
    /// 現在表示中の画面タイプ
    /// </summary>
    private eSCREENTYPE mbrCurrentScreenType;

    /// <summary>
    /// The flag is read and cleared by the next Awake. nextScreen holds an eSCREENTYPE value as an
    /// int, for example 1 for SONGLIST.
    /// </summary>
    public static void EnableSwitchScreen(bool enable, int nextScreen)
    {
        s_EnableSetIndex = enable;
        s_NextScreen = nextScreen;
    }

    public static void SetInputParam(int liveLevel, HpRequestWorkEnd requestWorkEnd, int cycleId, int questId, int deckIndex, List<HpMotivation> motivationList)
    {
        s_LiveLevel = liveLevel;
        s_RequestWorkEnd = requestWorkEnd;
        s_QuestId = questId;
        s_DeckIndex = deckIndex;
        s_MotivationList = motivationList;
    }

    public static void SetCallbackOnStart(System.Action callback)
    {
        s_OnStart = callback;
    }

    //------------------------------------------------------
    //各種関数
    /// <summary>
    /// 起動時
    /// </summary>
    private void Awake()
    {
        I = this;

        //共有データクラスの初期化
        dataManager = new HpScreenCyclePartyLiveDataManager();
        dataManager.InitializeData();

        mbrIdolModels = HpScreenWorkGroup.LoadIdolModelsByLocal();
        mbrKizunaModels = HpScreenWorkGroup.LoadKizunaModelsByLocal();
        
        // Without a pending request, a new instance still holds the enum default SETLIST (0), so
        // that screen is selected.
        if (s_EnableSetIndex)
        {
            SetCurrentScreen((eSCREENTYPE)s_NextScreen);
            s_EnableSetIndex = false;
            s_NextScreen = 0;
        }
        else
        {
            SetCurrentScreen(this.mbrCurrentScreenType);
        }
    }

    /// <summary>
    /// 起動開始時
    /// </summary>
    private void Start()
    {
        this.ErrorCheck();
        // The resume index saved here is SONGLIST, whichever screen Awake selected.
        this.SaveResumeScreenIndex(eSCREENTYPE.SONGLIST);

        // SwitchInの終了時に戻るキーの処理を登録する
        this.switchList.OnSwitchInEnd = () =>
        {
            thisScreen.OnBackKeyPressed(CbBackKeyPressed);
        };
        {
            var temp = s_OnStart;
            if(null != temp)
            {
                temp();
                s_OnStart = null;   // 一回発火したら維持しない。
            }
        }
    }

    /// <summary>
    /// インスタンス参照とローカルデータを破棄
    /// </summary>
    private void Destroy()
    {
        I = null;

        //ローカルデータの削除処理
        HpLocalDataManager.Unload("CYCLE_LIVE_TOP");
    }

    /// <summary>
    /// 現在のイベントデータを取得する
    /// </summary>
    public HpCycleEventData GetCurrentCycleEvent()
    {
        return (HpCycleEventData)HpEventContainer.I.GetInSessionEvent();
    }

    public void SetCurrentScreen(eSCREENTYPE screenType)
    {
        // Index and stored type are set together, so GetCurrentScreen reports what this method
        // last gave the switch list.
        this.switchList.SetIndex((int)screenType);
        this.mbrCurrentScreenType = screenType;
    }

    public eSCREENTYPE GetCurrentScreen()
    {
        return this.mbrCurrentScreenType;
    }

    /// <summary>
    /// 背景画像を設定する
    /// </summary>
    public void SetBackgroundImage(Sprite sprite)
    {
        if (this.background != null)
        {
            this.background.sprite = sprite;
            // SetNativeSize resizes the image to the new sprite's pixel size, so sprites of
            // different sizes are not stretched to the old rect.
            this.background.SetNativeSize();
        }
    }

    /// <summary>
    /// 絆パフォーマンスの対象か確認する　対象の場合はtrue　ない場合はfalse
    /// </summary>
    public bool CheckIsKizunaPerforamnce(int listId)
    {
        // Returns false when either set of local models is missing.
        if (this.mbrIdolModels == null || this.mbrKizunaModels == null)
        {
            return false;
        }

        // 絆パフォーマンスの情報がある場合
        HpWorkPartKizunaModel kizunaPerformance = this.mbrKizunaModels.FindKizunaPerformance();
        if(kizunaPerformance == null)
        {
            return false;
        }

        // listId indexes mbrIdolModels directly and has to be within its range.
        return kizunaPerformance.Contains( this.mbrIdolModels[listId] );
    }

    /// <summary>
    /// 各種エラーチェック
    /// </summary>
    private void ErrorCheck()
    {
    }
    //------------------------------------------------------
    //各種コールバック
    /// <summary>
    /// 戻るボタン押下時コールバック
    /// </summary>
    private void CbBackKeyPressed()
    {
        // Back from the pre-live screen returns to the song list. Back on any other screen offers
        // to quit the game.
        if (this.mbrCurrentScreenType == eSCREENTYPE.LIVETOP)
        {
            this.SetCurrentScreen(eSCREENTYPE.SONGLIST);
            this.switchList.SwitchScreen((int)I.GetCurrentScreen());
        }
        else
        {
            HpDef.ShowGameQuitDialog();
        }
    }

    /// <summary>
    /// 復帰画面用インデックスをローカルデータに保存
    /// </summary>
    public void SaveResumeScreenIndex(eSCREENTYPE eScreenType)
    {
        HpLocalDataManager.Set("CYCLE_LIVE_TOP_INDEX", (int)eScreenType, "CYCLE_LIVE_TOP");
        HpLocalDataManager.Save("CYCLE_LIVE_TOP");
    }

    /// <summary>
    /// InitializeData in the data manager reads these keys once and then deletes them, so a saved
    /// song is restored only on the next start.
    /// </summary>
    public void SaveResumeSongIndex(int sSongId, int sDifficulty)
    {
        HpLocalDataManager.Set("SELECTED_SONG_ID", sSongId, "CYCLE_LIVE_TOP");
        HpLocalDataManager.Set("SELECTED_SONG_DIFFICULTY", sDifficulty, "CYCLE_LIVE_TOP");
        HpLocalDataManager.Save("CYCLE_LIVE_TOP");
    }

    /// <summary>
    /// サークルイベント楽曲リスト・セットリスト・ライブ前演出画面のType
    /// </summary>
    public enum eSCREENTYPE
    {
        /// <summary>
        /// セットリスト編成
        /// </summary>
        SETLIST,

        /// <summary>
        /// 楽曲リスト選択
        /// </summary>
        SONGLIST,

        /// <summary>
        /// ライブ前画面
        /// </summary>
        LIVETOP
    }

}
