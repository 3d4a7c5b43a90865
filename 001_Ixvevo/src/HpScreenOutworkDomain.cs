/*
 * Drives the outwork (job) screen: it loads the job list from the server, keeps up to three job
 * slots, and supplies the screen with text, sprites and button actions. CbLoading starts the list
 * request, and ReceiveOutworkList fills two parallel three-slot arrays, one for jobs in progress
 * and one for jobs on offer in the current set. It also starts sprite loads and a cleared-missions
 * request, and counts each one so UpdateLoadingProgress can report progress and call the finish
 * callback. The getters and button callbacks take a slot index from 0 to 2, and most of them
 * prefer the running job in that slot over the offered one. SetSwitchList must be called before
 * any screen switch or back navigation, and Unload releases the sprites the load step requested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HpScreenOutworkDomain
{
    /// <summary>
    /// Values double as HpSwitchList screen indices, and CbBackScreen steps back by subtracting 1,
    /// so the order here is the navigation order.
    /// </summary>
    private enum eSCREEN_INDEX
    {
        TOP = 0,
        CARD_SELECT,
    }

    /// <summary>
    /// PREPARATION means nothing is running in the slot, COMPLETE means the running job's end time
    /// has passed, and SHORTENING means it is still running and can be finished early with AP.
    /// </summary>
    public enum eOutworkState {
        PREPARATION,
        COMPLETE,
        SHORTENING,
    } 

    /// <summary>
    /// Shared source of the API, master data, user data, sprite, UI and local storage services used
    /// by every method.
    /// </summary>
    private HpServiceLocator				mbrServiceLocator;				//!< サービスロケーター
    /// <summary>
    /// Read by GetCurrentHeaderTitle and CbBackScreen; set when entering card select and
    /// decremented when going back.
    /// </summary>
    private HpScreenOutworkDomain.eSCREEN_INDEX	mbrCurrentScreen;		//!< 現在のスクリーンインデックス
    private HpSwitchList					mbrSwitchList;					//!< 画面遷移リスト
    /// <summary>
    /// Latest job list response; holds the acceptance period end and the limited-display flag of
    /// the current set.
    /// </summary>
    private HpResponseOutworkList 			mbrResponse;					//!< お仕事リストレスポンス
    /// <summary>
    /// Indexed by the master job number minus 1; a null slot means no job is running there.
    /// </summary>
    private HpScreenOutworkRunning[]		mbrRunningOutworks;				//!< 受注中のお仕事配列
    /// <summary>
    /// Jobs of the current set, indexed by job number minus 1, the same way as mbrRunningOutworks.
    /// </summary>
    private HpMasterOutwork[] 				mbrOutworks;					//!< お仕事型配列
    /// <summary>
    /// Loads finished so far and loads registered; compared in UpdateLoadingProgress.
    /// </summary>
    private int								mbrLoadingCount;				//!< データロード中カウント
    private int								mbrMaxLoadingCount;				//!< データロード中カウント最大数
    private HpResponseClearedMissions		mbrResponseClearedMissions;		//!< ミッション達成時間

    /// <summary>
    /// Size of both slot arrays, so master job numbers must fall in 1..3 or the slot assignment
    /// throws.
    /// </summary>
    private const int c_DISPLAY_OUTWORK_LENGTH = 3;

    public HpScreenOutworkDomain(HpServiceLocator pServiceLocator)
    {
        this.mbrServiceLocator = pServiceLocator;
    }

    /**
	 * BGM再生
	 */
    public void PlayBgm()
    {
       //BGM
       HpUIAudioPlayer.PlayBgmAfterLoading(
           HpUIAudioPlayer.eBGM_TYPE.BGM,
           "ScreenOutwork",
           HpAcbManager.eBGM_CUE_ID.BGM9008_PRODUCTION,
           true, 0, 0.3f);
    }
	
	/**
	 * 初回訪問時にお仕事の説明を表示
	 */
	public void TryShowDescription() {
		
		// The description key is built from the enum, and the dialog is shown only when this
		// screen has not been visited before.
		string	lDescriptionType = HpDescriptionSet.ConvertDiscriptionTypeToString( HpDescriptionSet.eDESCRIPTION_TYPE.OUTWORK );
		HpCheckWhetherFirstVisit.ShowRuleIfFirstVisit( "ScreenOutwork" , lDescriptionType , null ) ;
	}

    /**
     * お仕事名所得
     */
    public string GetOutworkName(int sIndex)
    {
        // A running job in the slot takes priority over the offered one, and an empty string is
        // returned when both are null.
        HpMasterOutwork lOutwork = GetDisplayOutwork(sIndex);
        if (lOutwork != null)
        {
            return lOutwork.title;
        }
        return string.Empty;
    }

    /**
     * お仕事条件文所得
     */
    public string GetConditionText(int sIndex)
    {
        HpMasterOutwork lOutwork = GetDisplayOutwork(sIndex);
        if (lOutwork != null)
        {
            return lOutwork.conditionText;
        }
        return string.Empty;
    }

    /**
     * 背景サムネ所得
     */
    public void GetOutworkBgSprite(Action<Sprite> cbReceive, int sIndex)
    {
        HpMasterOutwork lOutwork = GetDisplayOutwork(sIndex);
        if (lOutwork != null)
        {
            lOutwork.GetOutworkBgSprite(cbReceive, this.mbrServiceLocator.pSpriteService);
        }
    }

    /**
     * 獲得報酬数所得
     */
    public int GetRewardCount(int sIndex)
    {
        // Same slot lookup as GetOutworkName; 0 means no job exists in the slot.
        HpMasterOutwork lOutwork = GetDisplayOutwork(sIndex);
        if (lOutwork != null)
        {
            return lOutwork.GetExpectedRewardList(this.mbrServiceLocator.pMasterDataService).Count;
        }
        return 0;
    }

    /**
     * 獲得報酬SD生成
     */
    public void CreateRewardthumbnail(List<HpScrollItem> pRewardList, int sIndex)
    {
        // Reward thumbnails are attached to the caller's scroll items by position, so item i shows
        // reward i.
        HpMasterOutwork lOutwork = GetDisplayOutwork(sIndex);
        if (lOutwork != null)
        {
            List<HpMasterOutworkReward> lRewardList = lOutwork.GetExpectedRewardList(this.mbrServiceLocator.pMasterDataService);
            for (int lCnt = 0; lCnt < pRewardList.Count; ++lCnt)
            {
                // Captured per iteration so each asynchronous sprite callback loads into its own
                // item's transform.
                Transform      lRewardParent      = pRewardList[lCnt].transform;
                lRewardList[lCnt].GetThumbnailSprite(pSprite => { 
                    HpItemThumbnail.Load(lRewardParent, pSprite, null);
                }, this.mbrServiceLocator.pSpriteService);
            }
        }
    }

    /**
     * カード所得
     */
    public int GetSelectCardCount(int sIndex)
    {
        // Only running jobs are checked here, with no fallback to the offered list; an idle slot
        // yields 0 cards.
        HpScreenOutworkRunning lOutwork = mbrRunningOutworks[sIndex];
        if (lOutwork != null)
        {
            return lOutwork.response.cardIds.Length;
        }
        return 0;
    }

    /**
     * カードのチビキャラ生成
     */
    public void CreateIdolThumbnail(List<HpScrollItem> pSelectCardList, int sIndex, Vector2 vPosYRandomRange, Vector2 vAngleRandomRange)
    {
        HpScreenOutworkRunning lOutwork = mbrRunningOutworks[sIndex];
        if (lOutwork != null)
        {
            // Default layout sized to the card count; it is replaced below when a saved layout
            // exists.
            HpScreenOutworkMagnetTransformList mbrMagnetTransformList = new HpScreenOutworkMagnetTransformList(lOutwork.response.cardIds.Length);
            bool pIsRetryRandom = true;
            // The storage key comes from the group's format and the job number, so each slot keeps
            // its own layout.
            string	lLocalNS = string.Format(HpScreenOutworkGroup.c_MAGNET_LIST_LOCAL_NAMESPACE_FORMAT, lOutwork.data.no);
            // A saved layout is reused as is, so magnets keep the same positions and angles across
            // visits instead of being randomized again.
            if (mbrServiceLocator.pLocalDataService.ExistsUserClassData(lLocalNS))
            {
                mbrMagnetTransformList = mbrServiceLocator.pLocalDataService.LoadUserClass<HpScreenOutworkMagnetTransformList>(lLocalNS);
                pIsRetryRandom = false;
            }
            for (int lCnt = 0; lCnt < lOutwork.response.cardIds.Length; ++lCnt)
            {
                HpChibiCharaMagnet lCard = HpChibiCharaMagnet.Create(pSelectCardList[lCnt].transform);
                lCard.LoadDataFromCardId(lOutwork.response.cardIds[lCnt], this.mbrServiceLocator.pMasterDataService);
                if (pIsRetryRandom)
                {
                    // Only on the first display: a random offset within the given Y and angle
                    // ranges is generated and recorded for this card.
                    mbrMagnetTransformList.list[lCnt] = lCard.CalcRandomTransform(vPosYRandomRange, vAngleRandomRange);
                }
                lCard.SetTransform(mbrMagnetTransformList.list[lCnt]);
            }
            // Saved on every call, so the random layout made on the first visit is what later
            // visits load.
            mbrServiceLocator.pLocalDataService.SaveUserClass(mbrMagnetTransformList, lLocalNS);
        }
    }

    /**
     * 開始ボタンのコールバック
     */
    public void CbPreparationButton(int sIndex)
    {
        // 受付期間中の場合
        if (HpDef.RemainingTime(mbrResponse.outworkSet.endAt).TotalSeconds > 0)
        {
            // The acceptance period is still open, so the chosen offered job and all running slots
            // go to the idol select list before the screen switches.
            HpScreenOutworkIdolSelectList.I.SetResponseData(mbrOutworks[sIndex], mbrRunningOutworks, null);
            // Set before switching so header and back handling read CARD_SELECT.
            mbrCurrentScreen = HpScreenOutworkDomain.eSCREEN_INDEX.CARD_SELECT;
            mbrSwitchList.SwitchScreen((int)HpScreenOutworkDomain.eSCREEN_INDEX.CARD_SELECT);
        }
        // 受付期間終了の場合
        else
        {
            // The period has ended: a message is shown, and closing it reloads the outwork screen
            // so a fresh list is fetched.
            HpDialogMessageWindow.SetTexts(String.Empty, HpLocalizeManager.GetMessage("outwork/close_outwork_set").message);
            HpDialogCommonWindowBase.SetOnPopDownEnd(() => {
                // 画面遷移
                HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.OUTWORK, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            });
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS, null, true);
        }
    }
    
    /**
     * 完了ボタンのコールバック
     */
    public void CbCompleteButton(int sIndex)
    {
        // 受注報酬受け取りAPI
        HpRequestOutworkReceive	req = new HpRequestOutworkReceive();
        // force = false asks for the normal receipt of a finished job; the shortening path sends
        // true instead.
        req.id    = mbrRunningOutworks[sIndex].response.id;
        req.force = false;
        HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
        this.mbrServiceLocator.pApiService.ReqAPI<HpResponseOutworkReceive>(HpAPIDef.eAPITYPE.OUTWORK_RECEIVE , (pResp) => {
            HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
            // sIndex is read inside the callback, so the slot must still hold the same running job
            // when the response arrives.
            HpScreenOutworkCompletion.SetInputParameter(pResp, mbrRunningOutworks[sIndex].data.acquireFansCount, mbrRunningOutworks[sIndex].data.imagePath);
            // 取得ファン数は直接データ依存する現仕様の設計に沿うため、もろもろ補正
            this.mbrServiceLocator.pUserDataService.GetUserDataCommon().SetStatusPoints(pResp.user);
            // Each returned character's fan count is copied into the cached user character,
            // because later screens read fans from that cache.
            for (int lCnt = 0; lCnt < pResp.user.characters.Length; ++lCnt)
            {
                var	lAfterData = new HpUserCharacter(pResp.user.characters[lCnt]);
                this.mbrServiceLocator.pUserDataService.GetUserCharacter(lAfterData.characterId).fansCount = lAfterData.fansCount;
            }
            // Moves to the completion screen only after the caches above are updated.
            this.mbrServiceLocator.pUIService.ReqScreen(HpDef.eSCREENPATHTYPE.OUTWORK_COMPLETION, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
        }, req);
    }

    /**
     * 短縮ボタンのコールバック
     */
    public void CbShorteningButton(int sIndex)
    {
        // Assumes the slot is running; the button is shown only in the SHORTENING state.
        HpScreenOutworkRunning lOutwork = mbrRunningOutworks[sIndex];
        // 残り時間から消費APを算出
        int             lDuration   = lOutwork.data.durationMinutes;
        DateTime        lStartedAt  = HpDef.ConvertUnixTimeToUTC(lOutwork.response.startedAt);
        // Scheduled end = start time plus the job duration from master data.
        DateTime        lEndedAt    = lStartedAt + (TimeSpan.FromMinutes(lDuration));
        // Remaining time, measured against the client clock.
        TimeSpan        lTimeSpan   = lEndedAt - HpDef.CurrentClientDateTime();

        int             lConsumeApUnit = this.mbrServiceLocator.pMasterDataService.GetMasterDataConst()["outwork_ap_consume_minutes"].GetValueToInt();
        // Partial units round up: with 25 minutes left and a 10-minute unit, ceil(2.5) = 3 units
        // are charged.
        int             lInteger    = Mathf.CeilToInt((float)lTimeSpan.TotalMinutes / (float)lConsumeApUnit);
        // Cost = per-unit quantity × units; a quantity of 5 with the 3 units above costs 15 AP.
        int             lConsumeAp  = this.mbrServiceLocator.pMasterDataService.GetMasterDataConst()["outwork_ap_consume_quantity"].GetValueToInt() * lInteger;
        // The confirmation dialog is offered only when the current AP covers the whole cost.
        bool            lIsApGet    = this.mbrServiceLocator.pUserDataService.GetUserDataCommon().ap >= lConsumeAp;

        if (lIsApGet)
        {
            HpDialogStaminaConsumption.SetInputParameter(
                                new HpDialogStaminaConsumptionParams
                                {
                                    title               = HpLocalizeManager.GetMessage( "outwork/shortening").message,
                                    description         = HpLocalizeManager.GetMessage( "outwork/be_completed"  ).message,
                                    consumptionStamina  = lConsumeAp,
                                    onClickUpOkBtn      = () => {
                                        HpRequestOutworkReceive req = new HpRequestOutworkReceive();
                                        req.id = mbrRunningOutworks[sIndex].response.id;
                                        // force = true finishes the job before its end time, and
                                        // the AP cost is applied on that request.
                                        req.force = true;
                                        HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);
                                        this.mbrServiceLocator.pApiService.ReqAPI<HpResponseOutworkReceive>(HpAPIDef.eAPITYPE.OUTWORK_RECEIVE , (pResp) => {
                                            HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);
                                            // 消費AP補正
                                            this.mbrServiceLocator.pUserDataService.GetUserDataCommon().SetStatusPoints(pResp.user);
                                            for (int lCnt = 0; lCnt < pResp.user.characters.Length; ++lCnt)
                                            {
                                                var	lAfterData = new HpUserCharacter(pResp.user.characters[lCnt]);
                                                this.mbrServiceLocator.pUserDataService.GetUserCharacter(lAfterData.characterId).fansCount = lAfterData.fansCount;
                                            }
                                            // 次画面
                                            HpScreenOutworkCompletion.SetInputParameter(pResp, mbrRunningOutworks[sIndex].data.acquireFansCount, mbrRunningOutworks[sIndex].data.imagePath);
                                            this.mbrServiceLocator.pUIService.ReqScreen(HpDef.eSCREENPATHTYPE.OUTWORK_COMPLETION, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
                                        }, req);
                                    },
                                }
                            );
            // Opens the confirmation dialog configured above; the receive request runs only when
            // OK is pressed.
            mbrServiceLocator.pUIService.ReqDialog(
                    HpDef.eDIALOGPATHTYPE.STAMINA_CONSUMPTION,
                    null,
                    true );
        }
        else
        {
            // Shortfall shown in the recovery dialog: cost 15 with 9 AP held gives 6.
            int lAp = lConsumeAp - this.mbrServiceLocator.pUserDataService.GetUserDataCommon().ap;
            HpDialogCustomStaminaLpRecovery.SetInputParam(HpDef.eRECOVERY_TYPE.STAMINA, 
                HpLocalizeManager.GetMessage("outwork/shortening").message,
                HpLocalizeManager.GetMessage("outwork/can_not_completed").message,
                lAp);
            // Opens the AP recovery dialog instead of the shortening confirmation.
            this.mbrServiceLocator.pUIService.ReqDialog(
                HpDef.eDIALOGPATHTYPE.STAMINA_LP_RECOVERY_CUSTOM,
                null,
                true);
        }  
    }

    /**
     * お仕事の状態を取得する
     */
    public eOutworkState GetOutworkState(int sIndex)
    {
        HpScreenOutworkRunning lOutwork = mbrRunningOutworks[sIndex];
        if (lOutwork != null)
        {
            int lDuration = lOutwork.data.durationMinutes;
            DateTime lStartedAt = HpDef.ConvertUnixTimeToUTC(lOutwork.response.startedAt);
            lStartedAt = lStartedAt + (TimeSpan.FromMinutes(lDuration));
            // Equal to now already counts as COMPLETE.
            if (lStartedAt <= HpDef.CurrentClientDateTime())
            {
                return eOutworkState.COMPLETE;
            }
            else
            {
                return eOutworkState.SHORTENING;
            }        
        }
        return eOutworkState.PREPARATION;
    }

    /**
     * お仕事の完了時間タイトルを取得
     */
    public string GetCompletionTimeTitle(int sIndex)
    {
        // Idle slots show the required duration label, and running slots show the time to
        // completion.
        eOutworkState lState = GetOutworkState(sIndex);
        if(lState == eOutworkState.PREPARATION)
        {
            return HpLocalizeManager.GetMessage( "outwork/required_time" ).message;
        }
        else
        {
            return HpLocalizeManager.GetMessage( "outwork/to_completion" ).message;
        }
    }

    /**
     * 完了時間を取得
     */
    public string GetCompletionTime(int sIndex)
    {
        eOutworkState lState = GetOutworkState(sIndex);
        if (lState == eOutworkState.PREPARATION)
        {
            var lOutwork = mbrOutworks[sIndex];
            // Example: 90 minutes is shown through the hour-minute format as 1 and 30, and 45
            // minutes uses the minute format.
            if (lOutwork.durationMinutes >= 60)
            {
                return String.Format(HpLocalizeManager.GetMessage( "outwork/hour_minute" ).message,(lOutwork.durationMinutes / 60) , (lOutwork.durationMinutes % 60));
            }
            else
            {
                return String.Format(HpLocalizeManager.GetMessage( "outwork/minute" ).message,lOutwork.durationMinutes);
            } 
        }
        else
        {
            // Covers both COMPLETE and SHORTENING; the end time is recomputed here, not taken from
            // the state.
            var lOutwork = mbrRunningOutworks[sIndex];
            int lDuration = lOutwork.data.durationMinutes;
            DateTime lStartedAt = HpDef.ConvertUnixTimeToUTC(lOutwork.response.startedAt);
            lStartedAt = lStartedAt + (TimeSpan.FromMinutes(lDuration));
            // The time may pass between the state check and this check, so completion is tested
            // again here.
            if (lStartedAt <= HpDef.CurrentClientDateTime())
            {
                return HpLocalizeManager.GetMessage( "common/completion" ).message;
            }
            TimeSpan lTimeSpan = lStartedAt - HpDef.CurrentClientDateTime();
            if (lTimeSpan.Days > 0 || lTimeSpan.Hours > 0)
            {
                // TotalHours folds days into hours: 1 day 2 hours 5 minutes is shown as 26 hours.
                return String.Format(HpLocalizeManager.GetMessage( "outwork/hour_minute_second" ).message, (int)lTimeSpan.TotalHours , lTimeSpan.Minutes , lTimeSpan.Seconds);
            }else if (lTimeSpan.Minutes > 0)
            {
                // Under an hour, only minutes and seconds are shown.
                return String.Format(HpLocalizeManager.GetMessage( "outwork/minute_second" ).message, lTimeSpan.Minutes , lTimeSpan.Seconds);
            }
            else
            {
                // Under a minute, only seconds are shown.
                return String.Format(HpLocalizeManager.GetMessage( "outwork/second" ).message, lTimeSpan.Seconds);
            }
        }
    }

    /**
     * 受付期間を取得
     */
    public string GetAcceptancePeriod()
    {
        // Time left until the current set stops accepting jobs.
        TimeSpan lTimeSpan = HpDef.RemainingTime(mbrResponse.outworkSet.endAt);
        // Prefix for every result except the ended message.
        var lTextHeader = HpLocalizeManager.GetMessage("common/ato_text").message;
        if (lTimeSpan.Days > 0)
        {
            // The largest nonzero unit chooses the format: 1 day 3 hours 20 minutes uses the
            // day-hour-minute text.
            return lTextHeader + String.Format(HpLocalizeManager.GetMessage( "outwork/day_hour_minute" ).message, lTimeSpan.Days, lTimeSpan.Hours, lTimeSpan.Minutes);
        }
        else if (lTimeSpan.Hours > 0)
        {
            return lTextHeader + String.Format(HpLocalizeManager.GetMessage( "outwork/hour_minute" ).message, lTimeSpan.Hours, lTimeSpan.Minutes);
        }
        else if (lTimeSpan.Minutes > 0)
        {
            return lTextHeader + String.Format(HpLocalizeManager.GetMessage( "outwork/minute" ).message, lTimeSpan.Minutes);
        }
        else if (lTimeSpan.Seconds > 0)
        {
            // Less than a minute but more than zero seconds is rounded up and shown as 1 minute.
            return lTextHeader + String.Format(HpLocalizeManager.GetMessage( "outwork/minute" ).message, 1);
        }
        else
        {
            // Zero or negative time shows the end-of-period message without the prefix.
            return HpLocalizeManager.GetMessage( "outwork/end_of_period" ).message;
        }

    }


    /**
     * 限定お仕事を表示できるかを取得
     */
    public bool GetIsLimitedOutworks()
    {
        // Passed through from the server's set data.
        return mbrResponse.outworkSet.isLimitedDisplayable;
    }

    /**
     * 画面遷移リストをセット
     */
    public void SetSwitchList(HpSwitchList pSwitchList)
    {
        // Must be called before CbPreparationButton or CbBackScreen, which both use the switch
        // list.
        mbrSwitchList = pSwitchList;
    }



    /**
     * 戻るボタンのコールバック
     */
    public void CbBackScreen()
    {
        // Back from the top screen leaves the outwork screen for My Page.
        if (this.mbrCurrentScreen == HpScreenOutworkDomain.eSCREEN_INDEX.TOP)
        {
            mbrServiceLocator.pUIService.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
        }
        else
        {
            // スイッチ中なら処理しない
            if (mbrSwitchList.IsSwitching())
            {
                // Back presses during a transition are ignored so the index cannot drift from the
                // shown screen.
                return;
            }
            //情報セットは画面遷移で処理
            mbrSwitchList.SwitchScreen((int)mbrCurrentScreen - 1);
            // Kept in step with the switch above; from CARD_SELECT this returns to TOP.
            mbrCurrentScreen = (HpScreenOutworkDomain.eSCREEN_INDEX)((int)mbrCurrentScreen - 1);
        }
    }

    /**
	* 達成したミッションがあった場合、ミッション達成ダイアログ表示
	*/
    public void TryOpenDialogClearedMission()
    {
        // The response is stored by the load step and may be null if it never arrived, so each
        // level is checked before opening the dialog.
        if (mbrResponseClearedMissions != null && mbrResponseClearedMissions.clearedMissions != null && mbrResponseClearedMissions.clearedMissions.Count > 0) {
            HpDialogAchieveMission.SetInputParam(mbrResponseClearedMissions.CreateAchieveMissionDetailData(), null);
            mbrServiceLocator.pUIService.ReqDialog(HpDef.eDIALOGPATHTYPE.MISSION_ACHIEVE);
        }
    }

    /**
     * 表示するお仕事件数を取得
     */
    public int GetDisplayOutworkCount()
    {
        // Fixed at three, matching the size of the slot arrays.
        return c_DISPLAY_OUTWORK_LENGTH;
    }

    /*
     * ローディング
     */
    public void CbLoading(Action cbFinish)
    {
        // お仕事リスト取得
        HpRequestGeneric req = new HpRequestGeneric();
        req.user_id = mbrServiceLocator.pUserDataService.GetUserId();
        // The response is handled in ReceiveOutworkList, which calls cbFinish once every follow-up
        // load has finished.
        mbrServiceLocator.pApiService.ReqAPI<HpResponseOutworkList>(HpAPIDef.eAPITYPE.OUTWORK_LIST_GET, pResponse => { 
            // 通信完了時
            ReceiveOutworkList(pResponse, cbFinish);
        }, req);
    }

    /**
     * データロード後の処理
     */
    private void ReceiveOutworkList(HpResponseOutworkList pResponse, Action cbFinish)
    {
        // Stored before anything else because the slot fill and the filter below read it.
        mbrResponse = pResponse;
        // Held until every load below has been counted, then released at the end.
        mbrMaxLoadingCount++;

        //全お仕事マスタ取得
        var lAllOutWork = this.mbrServiceLocator.pMasterDataService.GetMasterData<HpMasterOutwork>();

        //受注したOutWorkを生成
        mbrRunningOutworks = new HpScreenOutworkRunning[c_DISPLAY_OUTWORK_LENGTH];
        // Running jobs are placed in slots by their master job number, not by their order in the
        // response.
        for (int lCnt = 0; lCnt < mbrResponse.user.outworks.Length; ++lCnt)
        {
            HpResponseOutworkStart  lResponse   = mbrResponse.user.outworks[lCnt];
            int                     lOutworkId  = lResponse.outworkId;
            // The master table is keyed by job id, so the id from the response selects the job
            // definition.
            HpMasterOutwork         lOutwork    = lAllOutWork[lOutworkId];
            mbrRunningOutworks[lOutwork.no - 1] = new HpScreenOutworkRunning(lOutwork, lResponse);
            // One count for the background sprite; one more per reward thumbnail is added below.
            mbrMaxLoadingCount++;
            // 背景画像のロード
            lOutwork.GetOutworkBgSprite(pSprite => {
                // Each sprite callback counts as one finished load.
                UpdateLoadingProgress(cbFinish);
            }, this.mbrServiceLocator.pSpriteService);

            // 獲得報酬サムネイル画像のロード
            List<HpMasterOutworkReward> lRewardList = lOutwork.GetExpectedRewardList(this.mbrServiceLocator.pMasterDataService);
            // The count is raised by the number of rewards before their loads start, so the total
            // is never below the number of callbacks.
            mbrMaxLoadingCount += lRewardList.Count;
            for (int lRewardCnt = 0; lRewardCnt < lRewardList.Count; ++lRewardCnt)
            {
                lRewardList[lRewardCnt].GetThumbnailSprite(pSprite => { 
                    UpdateLoadingProgress(cbFinish);
                }, this.mbrServiceLocator.pSpriteService);
            }
        }

        //マスタから表示するOutWorkを生成
        List<HpMasterOutwork> lOutworkList = lAllOutWork.Select(pSrc => pSrc.Value).Where(pSrc => 
        {
            // Only jobs belonging to the current set are offered.
            return pSrc.outworkSetId == this.mbrResponse.outworkSet.id;
        }).ToList();
        mbrOutworks = new HpMasterOutwork[c_DISPLAY_OUTWORK_LENGTH];
        for (int lCnt = 0; lCnt < lOutworkList.Count; ++lCnt)
        {
            var lOutwork = lOutworkList[lCnt];
            // Offered jobs use the same number-minus-1 slot rule as running ones.
            mbrOutworks[lOutwork.no - 1] = lOutwork;
            // Counted the same way as the running jobs: one background plus one per reward.
            mbrMaxLoadingCount++;
            // 背景画像のロード
            lOutwork.GetOutworkBgSprite(pSprite => {
                UpdateLoadingProgress(cbFinish);
            }, this.mbrServiceLocator.pSpriteService);

            List<HpMasterOutworkReward> lRewardList = lOutwork.GetExpectedRewardList(this.mbrServiceLocator.pMasterDataService);
            mbrMaxLoadingCount += lRewardList.Count;
            for (int lRewardCnt = 0; lRewardCnt < lRewardList.Count; ++lRewardCnt)
            {
                lRewardList[lRewardCnt].GetThumbnailSprite(pSprite => { 
                    UpdateLoadingProgress(cbFinish);
                }, this.mbrServiceLocator.pSpriteService);
            }
        }

        // ミッション達成時間を取得
        ++mbrMaxLoadingCount;
        // The cleared-missions result is stored for TryOpenDialogClearedMission, and its arrival
        // is one more counted load.
        this.mbrServiceLocator.pApiService.ReqAPI<HpResponseClearedMissions>(HpAPIDef.eAPITYPE.MISSIONS_REWARDS, pRes =>
        {
            mbrResponseClearedMissions = pRes;
            UpdateLoadingProgress(cbFinish);
        });
        // Releases the count added at the start, so finishing can happen only after every load
        // above has been registered.
        UpdateLoadingProgress(cbFinish);
    }

    /**
    * データをロード中カウントを増やして、全データロード終了のチェック
    */
    private void UpdateLoadingProgress(Action cbFinish)
    {
        // Called once per finished load, including the final release in ReceiveOutworkList.
        mbrLoadingCount++;
        if (HpLoadingManager.I != null)
        {
            // Progress is pushed only while a loading manager exists.
            HpLoadingManager.SetProgress(mbrLoadingCount, mbrMaxLoadingCount);
        }
        // Example: 1 held + 2 for a job with one reward + 1 mission request = 4, so cbFinish runs
        // on the fourth call.
        if (mbrLoadingCount >= mbrMaxLoadingCount && cbFinish != null)
        {
            cbFinish();
        }
    }

    /**
     * 受注中ならそのお仕事、なければ表示用のお仕事を取得
     */
    private HpMasterOutwork GetDisplayOutwork(int sIndex)
    {
        // Running job first, then the offered job in the same slot; null when neither exists.
        if (mbrRunningOutworks[sIndex] != null)
        {
            return mbrRunningOutworks[sIndex].data;
        }
        return mbrOutworks[sIndex];
    }

    /**
     * リソースのアンロード
     */
    public void Unload()
    {
        HpMasterOutworkReward lReward;
        // Null when Unload runs before the load step has filled the arrays.
        if (mbrRunningOutworks != null)
        {
            for (int lCnt = 0; lCnt < mbrRunningOutworks.Length; ++lCnt)
            {
                var lOutwork = mbrRunningOutworks[lCnt];
                if (lOutwork == null)
                {
                    continue;
                }
                // Frees the background sprite requested during loading.
                lOutwork.data.UnloadOutworkBgSprite();
            
                // お仕事報酬サムネアンロード
                List<HpMasterOutworkReward> lRewardList = lOutwork.data.GetExpectedRewardList(this.mbrServiceLocator.pMasterDataService);
                for (int lRewardCnt = 0; lRewardCnt < lRewardList.Count; ++lRewardCnt)
                {
                    lReward = lRewardList[lRewardCnt];
                    lReward.UnloadThumbnailSprite();
                }
            }
        }

        // Offered jobs get the same release steps as the running ones.
        if (mbrOutworks != null)
        {
            for (int lCnt = 0; lCnt < mbrOutworks.Length; ++lCnt)
            {
                var lOutwork = mbrOutworks[lCnt];
                if (lOutwork == null)
                {
                    continue;
                }
                lOutwork.UnloadOutworkBgSprite();
                
                // お仕事報酬サムネアンロード
                List<HpMasterOutworkReward> lRewardList = lOutwork.GetExpectedRewardList(this.mbrServiceLocator.pMasterDataService);
                for (int lRewardCnt = 0; lRewardCnt < lRewardList.Count; ++lRewardCnt)
                {
                    lReward = lRewardList[lRewardCnt];
                    lReward.UnloadThumbnailSprite();
                }
            }
        }

		// 背景画像を非表示にする
        HpCommonBgManager.I.HideImageBackground();
    }

    /**
     * 現在表示しているページのヘッダのテキストを表示する。
     */
    public string GetCurrentHeaderTitle()
    {
		// Header text follows mbrCurrentScreen, and any other value yields an empty string.
		switch( mbrCurrentScreen )
		{
			case eSCREEN_INDEX.TOP:
				return HpLocalizeManager.GetMessage("outwork/title").message;
			case eSCREEN_INDEX.CARD_SELECT:
				return HpLocalizeManager.GetMessage("idollist/title_select").message;
			default:
				return string.Empty;
		}
    }


}
