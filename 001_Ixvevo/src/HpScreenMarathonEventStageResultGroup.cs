/*
 * Controls the marathon event stage result screen. A caller stores the server result, cleared
 * missions, quest id and deck index through static SetInputParam before the screen starts. From
 * Awake, a loading step downloads the event background and then the center idol's standing sprite
 * before loading ends. Start looks up the quest master row, converts the marathon result into the
 * live-ending data read by the shared rhythm result exp and reward screens, shows the background
 * and starts the BGM. The reward screen's OK picks the next screen: after-quest drama, appeal-time
 * live, stage opening or marathon top.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// マラソンイベント用ステージリザルトスクリーンのコントローラ
/// </summary>
public class HpScreenMarathonEventStageResultGroup : MonoBehaviour
{
    /// <summary>クリア報酬を示す文字列</summary>
    private const string c_CLEAR_REWARD_TYPE = "live_reward_clear";

    /* -- クラス変数 -- */
	#region プロパティ
	/// <summary>シングルトン的に使うメンバー</summary>
	public static HpScreenMarathonEventStageResultGroup I = null;
	#endregion

    /// <summary>このスクリーン</summary>
    public HpScreen thisScreen;

	/// <summary>画面スイッチリスト</summary>
    public HpSwitchList switchList;

    /// <summary>マラソン</summary>
    private HpMasterMarathonQuest mbrQuestData;

    /// <summary>センターアイドル画像</summary>
    private Sprite mbrCenterIdolSprite;

    /// <summary>背景画像 </summary>       
    private Sprite mbrBackgroundSprite;

    /// <summary>このCSをレスポンスデータ</summary>
    private static HpResponseMarathonEventStageResult s_StageResult;

    /// <summary>
    /// Cleared missions from the stage result, passed unchanged to the reward and exp screens.
    /// </summary>
    private static HpResponseClearedMissions s_ClearedMissions;

    /// <summary>クエストＩＤ</summary>
    private static int s_QuestId;

    /// <summary>デッキインデックス</summary>
    private static int s_DeckIndex;

    /// <summary>
    /// Cast to int and passed to switchList.SwitchScreen; only GET_ITEM_LIST is used in this class.
    /// </summary>
    public enum eSWITCH_SCREEN_INDEX
    {
        STAGE_RESULT,
        GET_IDOL_EXP,
        GET_ITEM_LIST,
    }

    /* -- Unityコールバック -- */

    /// <summary>
    /// 初期化を行う
    /// オブジェクトの読み込み、参照関係の初期化、初期表示などを行う
    /// </summary>
    public void Awake()
    {
        // Other components reach this instance through the static I, which OnDestroy clears again.
        I = this;
        // The registered callback starts two downloads in sequence, background then center idol
        // sprite, and only the second one ends the loading.
        HpLoadingManager.SetLoadingProcessOnAwake(cbDownloadBackgroundSprite);
    }

    /// <summary>
    /// オブジェクトの破棄を行っ際の処理
    /// </summary>
    public void OnDestroy()
    {
        I = null;


        // Hides the common background that Start showed.
        HpCommonBgManager.I.HideImageBackground();
    }

    /// <summary>
    /// 初期化(フレーム表示後)を行う
    /// オブジェクトの読み込み、参照関係の初期化、初期表示などを行う
    /// </summary>
    private void Start()
    {
        //エラーチェック
        ErrorCheckObject();

        // Both steps read the static input, so SetInputParam must have been called before this
        // screen starts; the result data must be handed to the exp and reward screens before they
        // open.
        CreateMarathonQuestData();
        CreateResultExpAndRewardDara();

        // mbrBackgroundSprite is filled by the download chain registered in Awake.
        HpCommonBgManager.I.ShowImageBackground(mbrBackgroundSprite);

        //戻るキー設定
        thisScreen.OnBackKeyPressed(() => { });

        // After the exp screen's OK, the switch list moves on to the item list screen.
        HpScreenRhythmResultGetExp.SetOkButtonCallback(() =>
        {
            switchList.SwitchScreen((int)eSWITCH_SCREEN_INDEX.GET_ITEM_LIST);
        });

        HpScreenRhythmResultGetReward.SetOkButtonCallback(CbOnClickOkButtonAction);

        //BGM再生
        HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.PRODUCE,
                                            gameObject.name,
                                            HpAcbManager.eBGM_CUE_ID.BGM0018_JOBRESULT,
                                            true,
                                            0L,
                                            0.3f);
    }

    /// <summary>
    /// 最大ボルテージの計算
    /// </summary>
    public int CalcMaxVoltageScore()
    {
        // The master constant is parsed as an int, so a missing key or non-numeric value throws;
        // e.g. rankSsMinScore 50000 plus a limit of 10000 returns 60000. mbrQuestData has to be
        // set by Start first.
        int lMarathonOverkill = int.Parse(HpMasterManager.GetMasterDataConst()["marathon_overkill_point_upper_limmit"].value);    
        return mbrQuestData.rankSsMinScore + lMarathonOverkill;
    }

    /// <summary>
    /// センターアイドル画像を取得する
    /// </summary>
    public Sprite GetCenterIdolSprite()
    {
        return mbrCenterIdolSprite;
    }

    /// <summary>
    /// マラソンイベントステージAPI応答のレスポンスデータを取得する
    /// </summary>
    public HpResponseMarathonEventStageResult GetEventStageResult()
    {
        return s_StageResult;
    }

    /// <summary>
    /// センターアイドルを取得する
    /// </summary>
    public HpUserCharacter GetCenterCharacter()
    {   
        // The card at slot 2 of the selected marathon deck is taken as the center, the same slot
        // DownloadCenterIdolSprite uses.
        return HpUserData.GetUserDecks().marathonDecks[s_DeckIndex].GetCard(2).GetUserCharacter();
    }

    /// <summary>
    /// マラソンイベントステージ情報を取得する
    /// </summary>
    public HpMasterMarathonQuest GetQuestData()
    {
        return mbrQuestData;
    }

    /// <summary>
    /// 画面遷移時の引数を格納
    /// </summary>
    public static void SetInputParam(HpResponseMarathonEventStageResult pStageResultData,
                                        HpResponseClearedMissions pClearedMissionsData,
                                        int sQuestId,
                                        int sDeckIndex)
    {
        s_StageResult = pStageResultData;
        s_ClearedMissions = pClearedMissionsData;
        s_QuestId = sQuestId;
        s_DeckIndex = sDeckIndex;
    }

    /// <summary>
    /// オブジェクト参照のエラーチェック
    /// </summary>
    private void ErrorCheckObject()
    {
    }

    /// <summary>
    /// マラソンイベントステージ情報を操作
    /// </summary>
    private void CreateMarathonQuestData()
    {
        //すでにマスターデータを読み込んでいる場合ここで終了
        if (mbrQuestData != null)
        {
            return;
        }

        // FirstOrDefault yields null when no quest has keyId equal to s_QuestId.
        mbrQuestData = HpMasterManager.GetMasterData<HpMasterMarathonQuest>().Values.FirstOrDefault(pQuest => pQuest.keyId == s_QuestId);
    }

    /// <summary>
    /// センターアイドル画像を取得する
    /// </summary>
    private void DownloadCenterIdolSprite()
    {
        HpUserDeck lScoreSourceUserDeck = HpUserData.GetUserDecks().marathonDecks[s_DeckIndex];
        HpMasterCardCostume lUserCardCostume = HpDef.GetCardCostumeFromUserCard(lScoreSourceUserDeck.GetCard(2));
        // When the sprite is ready it is stored, progress is set to full and loading ends,
        // finishing the chain begun in Awake.
        lUserCardCostume.GetSpriteStanding((Sprite sprite) =>
        {
            mbrCenterIdolSprite = sprite;

            HpLoadingManager.SetProgress(1.0f);
            HpLoadingManager.EndLoading();
        });
    }

    /// <summary>
    /// ライブ終了時のデータから経験値獲得報酬画面の経験値情報を
    /// 作る
    /// </summary>
    private void CreateResultExpAndRewardDara()
    {
        // The marathon result is reshaped into the live-ending response that the shared rhythm
        // result screens read; guest is set to null.
        HpResponseLiveEnding lLiveEnding = new HpResponseLiveEnding();

        lLiveEnding.guest = null;
        lLiveEnding.rewards = ConvertMarathonRewardToLiveReward(s_StageResult.rewards);

        //user
        lLiveEnding.user.characters = s_StageResult.user.characters;
        lLiveEnding.user.cards = s_StageResult.user.cards;
        lLiveEnding.user.characterFriendships = s_StageResult.user.characterFriendships;
        lLiveEnding.user.level = s_StageResult.user.level;
        lLiveEnding.user.exp = s_StageResult.user.exp;

        lLiveEnding.user.ap = s_StageResult.user.ap;
        lLiveEnding.user.apMax = s_StageResult.user.apMax;
        lLiveEnding.user.apRestSec = s_StageResult.user.apRestSec;
        lLiveEnding.user.lp = s_StageResult.user.lp;
        lLiveEnding.user.lpMax = s_StageResult.user.lpMax;
        lLiveEnding.user.lpRestSec = s_StageResult.user.lpRestSec;
        // producePoint is the only user value not copied from s_StageResult; it comes from the
        // locally held common user data.
        lLiveEnding.user.producePoint = HpUserData.GetUserDataCommon().producePoint;

        lLiveEnding.user.releasedSongs = s_StageResult.user.releasedSongs;


        HpRhythmResultLiveParams lLiveParams = new HpRhythmResultLiveParams();
        lLiveParams.deck = HpUserData.GetUserDecks().marathonDecks[s_DeckIndex];
		lLiveParams.liveType = HpDef.eLIVE_TYPE.MARATHON_EVENT;

        HpRhythmResultExpParams lExpParams = new HpRhythmResultExpParams();
        // Exp gains are computed from the converted result and the same marathon deck.
        lExpParams = HpDef.CreateExpParams(lLiveEnding, lLiveParams.deck);

        // Both screens get the same live ending, missions, live and exp objects; only the exp
        // screen is flagged as an event stage.
        HpScreenRhythmResultGetReward.SetInputParam(lLiveEnding, s_ClearedMissions, lLiveParams, lExpParams);
        HpScreenRhythmResultGetExp.SetInputParam(lLiveEnding, s_ClearedMissions, lLiveParams, lExpParams);
        HpScreenRhythmResultGetExp.SetEventStageFlag(true);
    }

    /// <summary>
    /// マラソンイベントステージ報酬をライブ終了報酬に変換する
    /// </summary>
    /// <param name="pMarathonRewardList"></param>
    /// <returns></returns>
    private List<HpResponseLiveEndingReward> ConvertMarathonRewardToLiveReward(List<HpResponseEventStageReward> pMarathonRewardList)
    {
        List<HpResponseLiveEndingReward> lResultList = new List<HpResponseLiveEndingReward>();

        // Each marathon reward becomes one live-ending reward with the same item id, type, level
        // and quantity, all tagged as the clear reward; an empty input list gives an empty result.
        for (int i = 0; i < pMarathonRewardList.Count; i++)
        {
            HpResponseLiveEndingReward lLiveReward = new HpResponseLiveEndingReward();
            lLiveReward.item.itemId = pMarathonRewardList[i].item.itemId;
            lLiveReward.item.itemType = pMarathonRewardList[i].item.itemType;
            lLiveReward.item.level = pMarathonRewardList[i].item.level;
            lLiveReward.item.quantity = pMarathonRewardList[i].item.quantity;
            lLiveReward.rewardType = c_CLEAR_REWARD_TYPE;

            lResultList.Add(lLiveReward);
        }

        return lResultList;
    }

    /// <summary>
    /// 各種背景画像をダウンロード
    /// </summary>
    private void cbDownloadBackgroundSprite()
    {
        // One sprite is requested from the marathon's event image path; the callback keeps the
        // first sprite and only then starts the center idol download.
        HpSpriteManager.RequestSprites(
            new List<string>() {
                HpScreenMarathonEvent.GetMarathonDetail().marathon.eventImagePath
            },
            pSpriteList => {
                //背景画像
                mbrBackgroundSprite = pSpriteList[0];

                //次の画像をダウンロード開始
                DownloadCenterIdolSprite();
            },
            "HpScreenMarathonEventStageResultGroup");
    }

    /// <summary>
    /// OKボタンを押した時の挙動
    /// </summary>
    private void CbOnClickOkButtonAction()
    {
        //ドラマ(後)
        int lDramaId = HpDef.FindDramaIdByQuestId(HpDef.eCHARAGEKI.MARATHON_QUEST_AFTER, s_QuestId);
        // A drama id of -1 means no after-quest drama exists for this quest.
        bool isExistDrama = (lDramaId != -1);

        //イベント特別ライブ確認
        HpResponseEventAppealTime lAppealTime = s_StageResult.user.marathon.appealTime;
        // An appeal time counts only if present, with a positive end time later than the current
        // client time; e.g. endAt 1000 with now 900 qualifies, while endAt 0 never does.
        long lCurTime = HpDef.GetCurrentClientTime();
        //確認対象となるイベント特別ライブが存在する場合は特別ライブ確認再取得
        bool isExistAppeal = (lAppealTime != null 
                                && lAppealTime.endAt > 0
                                && lAppealTime.endAt > lCurTime);

        //ステージ開放確認
        int lLevelId = s_StageResult.user.marathon.eventLive.levelId;
        //レベルidが-1の場合は存在しないので開放情報と繋がる場合にのみ遷移する
        bool isExistNextStage = lLevelId != -1;

        //遷移先
        HpDef.eSCREENPATHTYPE nextScreen = HpDef.eSCREENPATHTYPE.MARATHON_TOP;

        //ドラマ(イベントクエストクリア時)
        if (isExistDrama)
        {
            //ドラマ後の遷移先
            HpDef.eSCREENPATHTYPE lNextNextScreen = HpDef.eSCREENPATHTYPE.MARATHON_TOP;

            // With a drama, the screen after it is the appeal-time live if active, else the stage
            // opening if a next stage exists, else marathon top.
            if (isExistAppeal)
            {
                lNextNextScreen = HpDef.eSCREENPATHTYPE.EVENT_APPEAL_TIME;
            }
            else if (isExistNextStage)
            {
                lNextNextScreen = HpDef.eSCREENPATHTYPE.MARATHON_STAGE_OPENING;
            }

            //ドラマ再生
            HpCharagekiInputParam lCharagekiInput = new HpCharagekiInputParam();
            lCharagekiInput.charagekiType = HpScreenCharageki.eCHARAGEKITYPE.DRAMA_ID;
            lCharagekiInput.dramaId = lDramaId;
            lCharagekiInput.nextScreen = lNextNextScreen;
            lCharagekiInput.hasVoice = true;
            lCharagekiInput.disableSkipButton = false;
            //ドラマはアップデートファイルのダウンロードが必要かチェック
            lCharagekiInput.checkIsNew = true;

            HpScreenCharageki.SetInputParam(lCharagekiInput);
            // nextScreen becomes CHARAGEKI, and the later blocks only overwrite nextScreen when
            // there is no drama.
            nextScreen = HpDef.eSCREENPATHTYPE.CHARAGEKI;
        }

		//単独時間ライブ
        if (isExistAppeal)
        {
            //APIからの情報で次の遷移先が分かるので決めておく。
            HpDef.eSCREENPATHTYPE lNextNextScreen = HpDef.eSCREENPATHTYPE.MARATHON_TOP;
            // After the appeal-time screen, the stage opening follows when a next stage exists,
            // otherwise marathon top.
            if (isExistNextStage)
            {
                //開放される
                lNextNextScreen = HpDef.eSCREENPATHTYPE.MARATHON_STAGE_OPENING;
            }

            // The appeal screen gets the begin time from the marathon screen's stored data and the
            // current appeal time from this result.
            HpResponseEventAppealTime lAppealBeginTime = HpScreenMarathonEvent.GetAppealTime();

            //外部のイベントライブ時間確認スクリーンのため、変数を設定しておく。
            HpScreenMarathonAppealTime.SetInputParam(lNextNextScreen, lAppealBeginTime, lAppealTime, HpDef.eEVENT_STAGE_TYPE.EVENT_STAGE);

            //ドラマ再生中からの遷移でなければ予め遷移先を上書きしておく
            if (!isExistDrama)
            {
                nextScreen = HpDef.eSCREENPATHTYPE.EVENT_APPEAL_TIME;
            }
        }
		
        //ステージ開放演出
        if (isExistNextStage)
        {
            // Opening parameters are set whenever a next stage exists, even when a drama or appeal
            // time comes first, so they are in place when the chain reaches the opening.
            HpScreenMarathonStageOpening.SetInputParameter(HpScreenMarathonEvent.GetMarathonDetail().user);

            //ドラマ、単独時間ライブ再生中からの遷移でなければ遷移先を上書きしておく
            if (!isExistDrama && !isExistAppeal)
            {
                // Precedence is drama, then appeal time, then stage opening, then marathon top;
                // e.g. no drama, an active appeal time and a next stage give EVENT_APPEAL_TIME,
                // which then leads to the stage opening.
                nextScreen = HpDef.eSCREENPATHTYPE.MARATHON_STAGE_OPENING;
            }
        }

        //マラソンユーザ情報を更新
        HpScreenMarathonEvent.SetMarathonUserDetail(s_StageResult.user.marathon, isExistAppeal, true);

        // The marathon user details are updated from this result before the chosen screen is
        // requested with the short screen loading type.
        HpUIManager.ReqScreen(nextScreen, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }
}
