/*
 * Maps a quest type to the values the work (produce) flow needs for it: server API kinds for
 * confirm, start, update, cancel and end, master data lookups, deck lists, description and script
 * kinds, appeal-time figures and cancel dialog packs. Each extension method branches on the
 * IsNormal, IsMarathon, IsCycle or IsEvent predicates. The API getters and the confirm cache
 * registration also check HpTutorialManager.IsInTutorial, so tutorial play can pick a different
 * call or none. A type that matches no branch gets the normal-quest value, null, zero or a default
 * struct, depending on the method. The cycle appeal-time readers take the in-session event from
 * HpEventContainer and confirm it is a cycle event before casting it. The file also declares a
 * progress-state struct and a serializable holder for stage motivation results with a length
 * check.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;

/// <summary>
///  クエスト種別拡張メソッド
/// </summary>
public static class HpQuestTypeExtensions
{
    /// <summary>
    /// Prefix joined to the Debug.Assert messages in the cycle appeal-time readers, so a failed
    /// assert names this class.
    /// </summary>
    private const string c_ASSERT_PREFIX = "[HpQuestTypeExtensions] ";

    /// <summary>
    /// このクエストタイプがノーマルか。
    /// </summary>
    /// <param name="eQuestType"></param>
    /// <returns></returns>
    public static bool IsNormal(this HpDef.eQUEST_TYPE eQuestType)
    {
        return eQuestType == HpDef.eQUEST_TYPE.NORMAL;
    }

    /// <summary>
    /// このクエストタイプがマラソンか。
    /// </summary>
    /// <param name="eQuestType"></param>
    /// <returns></returns>
    public static bool IsMarathon(this HpDef.eQUEST_TYPE eQuestType)
    {
        return eQuestType == HpDef.eQUEST_TYPE.MARATHON;
    }

    /// <summary>
    /// このクエストタイプがサイクルか。
    /// </summary>
    /// <param name="eQuestType"></param>
    /// <returns></returns>
    public static bool IsCycle(this HpDef.eQUEST_TYPE eQuestType)
    {
        return eQuestType == HpDef.eQUEST_TYPE.CYCLE;
    }

    /// <summary>
    /// このクエストタイプがイベントか。
    /// </summary>
    /// <param name="eQuestType"></param>
    /// <returns></returns>
    public static bool IsEvent(this HpDef.eQUEST_TYPE eQuestType)
    {
        // True for MARATHON and CYCLE only, so NORMAL and any other value give false; GetUserDecks
        // relies on this to give both event types the same deck list.
        return eQuestType == HpDef.eQUEST_TYPE.MARATHON || eQuestType == HpDef.eQUEST_TYPE.CYCLE;
    }

    /// <summary>
    /// 絆episodeが有効か
    /// </summary>
    /// <param name="eQuestType"></param>
    /// <returns></returns>
    public static bool IsKizunaPerformanceEnabled(this HpDef.eQUEST_TYPE eQuestType)
    {
        // MARATHON is left out here, so marathon quests report the kizuna episode as disabled
        // while normal and cycle quests report it enabled.
        return eQuestType == HpDef.eQUEST_TYPE.NORMAL
            || eQuestType == HpDef.eQUEST_TYPE.CYCLE;
    }

    /// <summary>
    /// このクエストタイプの確認APIタイプを取得。
    /// </summary>
    /// <param name="eQuestType"></param>
    /// <returns></returns>
    public static HpAPIDef.eAPITYPE GetConfirmAPI(this HpDef.eQUEST_TYPE eQuestType)
    {
        // Confirm has no tutorial API kind: during the tutorial every quest type skips this block
        // and gets WORK_CONFIRM from the fallback below.
        if (!HpTutorialManager.IsInTutorial())
        {
            if (eQuestType.IsNormal())
            {
                return HpAPIDef.eAPITYPE.WORK_CONFIRM;
            }
            if (eQuestType.IsMarathon())
            {
                return HpAPIDef.eAPITYPE.MARATHON_WORK_CONFIRM;
            }
            if (eQuestType.IsCycle())
            {
                return HpAPIDef.eAPITYPE.CYCLE_WORK_CONFIRM;
            }
        }

        // ここには来てはいけない。
        return HpAPIDef.eAPITYPE.WORK_CONFIRM;
    }

    /// <summary>
    /// このクエストタイプの開始APIタイプを取得。
    /// </summary>
    /// <param name="eQuestType"></param>
    /// <returns></returns>
    public static HpAPIDef.eAPITYPE GetStartAPI(this HpDef.eQUEST_TYPE eQuestType)
    {
        // During the tutorial only NORMAL gets the tutorial start call; a marathon or cycle type
        // in the tutorial falls through to the plain WORK_START fallback.
        if (HpTutorialManager.IsInTutorial())
        {
            if (eQuestType.IsNormal())
            {
                return HpAPIDef.eAPITYPE.TUTORIAL_WORK_START;
            }
        }
        else
        {
            if (eQuestType.IsNormal())
            {
                return HpAPIDef.eAPITYPE.WORK_START;
            }
            if (eQuestType.IsMarathon())
            {
                return HpAPIDef.eAPITYPE.MARATHON_WORK_START;
            }
            if (eQuestType.IsCycle())
            {
                return HpAPIDef.eAPITYPE.CYCLE_WORK_START;
            }
        }

        // ここには来てはいけない。
        return HpAPIDef.eAPITYPE.WORK_START;
    }

    /// <summary>
    /// このクエストタイプの更新APIタイプを取得。
    /// </summary>
    /// <param name="eQuestType"></param>
    /// <returns></returns>
    public static HpAPIDef.eAPITYPE GetUpdateAPI(this HpDef.eQUEST_TYPE eQuestType)
    {
        // Like confirm, update has no tutorial variant, so during the tutorial every type returns
        // WORK_UPDATE.
        if (!HpTutorialManager.IsInTutorial())
        {
            if (eQuestType.IsNormal())
            {
                return HpAPIDef.eAPITYPE.WORK_UPDATE;
            }
            if (eQuestType.IsMarathon())
            {
                return HpAPIDef.eAPITYPE.MARATHON_WORK_UPDATE;
            }
            if (eQuestType.IsCycle())
            {
                return HpAPIDef.eAPITYPE.CYCLE_WORK_UPDATE;
            }
        }

        // ここには来てはいけない。
        return HpAPIDef.eAPITYPE.WORK_UPDATE;
    }

    /// <summary>
    /// このクエストタイプのキャンセルAPIタイプを取得
    /// </summary>
    /// <param name="eQuestType"></param>
    /// <returns></returns>
    public static HpAPIDef.eAPITYPE GetCancelAPI(this HpDef.eQUEST_TYPE eQuestType)
    {
        // Cancel follows the same split as start: tutorial plus NORMAL gives TUTORIAL_WORK_CANCEL,
        // and any other tutorial case gets the WORK_CANCEL fallback.
        if (HpTutorialManager.IsInTutorial())
        {
            if (eQuestType.IsNormal())
            {
                return HpAPIDef.eAPITYPE.TUTORIAL_WORK_CANCEL;
            }
        }
        else
        {
            if (eQuestType.IsNormal())
            {
                return HpAPIDef.eAPITYPE.WORK_CANCEL;
            }
            if (eQuestType.IsMarathon())
            {
                return HpAPIDef.eAPITYPE.MARATHON_WORK_CANCEL;
            }
            if (eQuestType.IsCycle())
            {
                return HpAPIDef.eAPITYPE.CYCLE_WORK_CANCEL;
            }
        }

        // ここには来てはいけない。
        return HpAPIDef.eAPITYPE.WORK_CANCEL;
    }

    /// <summary>
    /// このクエストタイプの完了APIタイプを取得。
    /// </summary>
    /// <param name="eQuestType"></param>
    /// <returns></returns>
    public static HpAPIDef.eAPITYPE GetEndAPI(this HpDef.eQUEST_TYPE eQuestType)
    {
        // End follows the same split as start and cancel: tutorial plus NORMAL gives
        // TUTORIAL_WORK_END, and other unmatched cases give WORK_END.
        if (HpTutorialManager.IsInTutorial())
        {
            if (eQuestType.IsNormal())
            {
                return HpAPIDef.eAPITYPE.TUTORIAL_WORK_END;
            }
        }
        else
        {
            if (eQuestType.IsNormal())
            {
                return HpAPIDef.eAPITYPE.WORK_END;
            }
            if (eQuestType.IsMarathon())
            {
                return HpAPIDef.eAPITYPE.MARATHON_WORK_END;
            }
            if (eQuestType.IsCycle())
            {
                return HpAPIDef.eAPITYPE.CYCLE_WORK_END;
            }
        }

        // ここには来てはいけない。
        return HpAPIDef.eAPITYPE.WORK_END;
    }

    /// <summary>
    /// クエストの確認APIをキャッシュに入れる。
    /// </summary>
    /// <param name="eQuestType"></param>
    /// <param name="pCluster"></param>
    /// <param name="pCallback"></param>
    /// <param name="pRequest"></param>
    public static void AddConfirmApiCacheToCluster(this HpDef.eQUEST_TYPE eQuestType, HpAPICacheCluster pCluster,
        System.Action<HpResponseWorkConfirm> pCallback, HpRequestWorkConfirm pRequest)
    {
        // Nothing is registered during the tutorial or for an unmatched type, so pCallback is
        // never called in those cases. Outside the tutorial the API kinds match those from
        // GetConfirmAPI.
        if (!HpTutorialManager.IsInTutorial())
        {
            if (eQuestType.IsNormal())
            {
                // Each branch registers a lambda typed to the concrete confirm response for that
                // quest type and passes it on to pCallback as an HpResponseWorkConfirm, so callers
                // handle all three types through one callback.
                pCluster.AddCache(HpAPIDef.eAPITYPE.WORK_CONFIRM, (HpResponseWorkConfirmNormal pResponse) =>
                {
                    pCallback(pResponse);
                }, pRequest);
            }
            else if (eQuestType.IsMarathon())
            {
                pCluster.AddCache(HpAPIDef.eAPITYPE.MARATHON_WORK_CONFIRM, (HpResponseWorkConfirmMarathon pResponse) =>
                {
                    pCallback(pResponse);
                }, pRequest);
            }
            else if (eQuestType.IsCycle())
            {
                pCluster.AddCache(HpAPIDef.eAPITYPE.CYCLE_WORK_CONFIRM, (HpResponseWorkConfirmCycle pResponse) =>
                {
                    pCallback(pResponse);
                }, pRequest);
            }
        }
    }

    /// <summary>
    /// ユーザデータからクエストを探す。
    /// </summary>
    /// <param name="eQuestType"></param>
    /// <param name="sQuestId"></param>
    /// <returns></returns>
    public static HpMasterQuest FindMasterQuest(this HpDef.eQUEST_TYPE eQuestType, int sQuestId)
    {
        // Looks the quest up by id in the master table for its type (main, marathon or cycle)
        // through HpMasterManager.GetMasterDataSingle.
        if(eQuestType.IsNormal())
        {
            return HpMasterManager.GetMasterDataSingle<HpMasterMainQuest>(sQuestId);
        }
        if(eQuestType.IsMarathon())
        {
            return HpMasterManager.GetMasterDataSingle<HpMasterMarathonQuest>(sQuestId);
        }
        if(eQuestType.IsCycle())
        {
            return HpMasterManager.GetMasterDataSingle<HpMasterCycleQuest>(sQuestId);
        }

        // Null for a type that matches no branch; callers must check before use.
        return null;
    }

    /// <summary>
    /// ユーザデータからクエストモチベーションを探す。
    /// </summary>
    /// <param name="eQuestType"></param>
    /// <param name="sMasterId"></param>
    /// <returns></returns>
    public static HpMasterQuestMotivaion FindMasterQuestMotivation(this HpDef.eQUEST_TYPE eQuestType, int sMasterId)
    {
        // Same dispatch as FindMasterQuest, on the motivation tables keyed by sMasterId.
        if (eQuestType.IsNormal())
        {
            return HpMasterManager.GetMasterDataSingle<HpMasterMainQuestMotivation>(sMasterId);
        }
        if (eQuestType.IsMarathon())
        {
            return HpMasterManager.GetMasterDataSingle<HpMasterMarathonQuestMotivation>(sMasterId);
        }
        if (eQuestType.IsCycle())
        {
            return HpMasterManager.GetMasterDataSingle<HpMasterCycleQuestMotivation>(sMasterId);
        }

        // Null when the type is not normal, marathon or cycle.
        return null;
    }

    /// <summary>
    /// クエストのプランマスター収集
    /// </summary>
    /// <param name="eQuestType"></param>
    /// <returns></returns>
    public static System.Collections.Generic.IEnumerable<HpMasterQuestWork> GetMasterQuestWorks(this HpDef.eQUEST_TYPE eQuestType)
    {
        if (eQuestType.IsNormal())
        {
            // ToArray copies the table's values into a new array, so the caller enumerates a
            // snapshot and not the live dictionary.
            return HpMasterManager.GetMasterData<HpMasterMainQuestWork>().Values.ToArray();
        }
        if (eQuestType.IsMarathon())
        {
            return HpMasterManager.GetMasterData<HpMasterMarathonQuestWork>().Values.ToArray();
        }
        if (eQuestType.IsCycle())
        {
            return HpMasterManager.GetMasterData<HpMasterCycleQuestWork>().Values.ToArray();
        }

        // Null rather than an empty sequence for an unmatched type, so a foreach over the result
        // needs a null check first.
        return null;
    }

    /// <summary>
    /// クエスト用ユーザーデック一覧
    /// </summary>
    /// <param name="eQuestType"></param>
    /// <returns></returns>
    public static System.Collections.Generic.List<HpUserDeck> GetUserDecks(this HpDef.eQUEST_TYPE eQuestType)
    {
        if (eQuestType.IsNormal())
        {
            // Normal quests use the main quest deck list.
            return HpUserData.GetUserDecks().mainQuestDecks;
        }
        if (eQuestType.IsEvent())
        {
            // Marathon and cycle both go through IsEvent and share marathonDecks, so deck edits
            // made for one event type show up for the other.
            return HpUserData.GetUserDecks().marathonDecks;
        }

        // Null for any type that is neither normal nor an event type.
        return null;
    }

    /// <summary>
    /// クエスト用説明文種別
    /// </summary>
    /// <param name="eQuestType"></param>
    /// <returns></returns>
    public static HpDescriptionSet.eDESCRIPTION_TYPE GetDescriptionType(this HpDef.eQUEST_TYPE eQuestType)
    {
        if (eQuestType.IsNormal())
        {
            return HpDescriptionSet.eDESCRIPTION_TYPE.WORK;
        }
        if (eQuestType.IsMarathon())
        {
            return HpDescriptionSet.eDESCRIPTION_TYPE.MARATHON_WORK;
        }
        if (eQuestType.IsCycle())
        {
            return HpDescriptionSet.eDESCRIPTION_TYPE.CYCLE_WORK;
        }

        // An unmatched type falls back to the normal work description.
        return HpDescriptionSet.eDESCRIPTION_TYPE.WORK;
    }

    /// <summary>
    /// 全力応援ウィンドウ生成
    /// </summary>
    /// <param name="eQuestType"></param>
    /// <param name="pParent">生成するテキスト領域の親</param>
    /// <returns></returns>
    public static HpAppealTimeWindow LoadAppealTimeWindow(this HpDef.eQUEST_TYPE eQuestType, Transform pParent)
    {
        // Marathon gets a time-only window and cycle a window with time and count, which agrees
        // with GetAppealTimeRemainCount returning 0 for marathon. Normal quests get no window and
        // the result is null, so callers must check it.
        if (eQuestType.IsMarathon())
        {
            return HpAppealTimeWindow.Load(pParent, HpAppealTimeWindow.eWINDOW.SMALL_ONLY_TIME);
        }
        if (eQuestType.IsCycle())
        {
            return HpAppealTimeWindow.Load(pParent, HpAppealTimeWindow.eWINDOW.SMALL_TIME_AND_COUNT);
        }

        return null;
    }

    /// <summary>
    /// 全力応援の残り時間取得
    /// </summary>
    /// <param name="eQuestType"></param>
    /// <returns></returns>
    public static System.TimeSpan GetRemainingAppealTime(this HpDef.eQUEST_TYPE eQuestType)
    {
        if (eQuestType.IsMarathon())
        {
            // Marathon delegates to the marathon event screen's own calculation.
            return HpScreenMarathonEvent.CalcRemainingAppealTime();
        }
        if (eQuestType.IsCycle())
        {
            // With no event in session there is no appeal time, so the result is zero.
            var data = HpEventContainer.I.GetInSessionEvent();
            if (data == null)
            {
                return System.TimeSpan.Zero;
            }
            var type = data.GetEventType();
            // Guards the cast to HpCycleEventData below; a non-cycle event fires the assert in
            // debug builds and still returns zero.
            if (type != eEVENT_TYPE.CYCLE)
            {
                var sDataType = data.GetType();
                Debug.Assert(false, c_ASSERT_PREFIX + "Event data type is invalid. : " + sDataType);
                return System.TimeSpan.Zero;
            }

            var sDetail = ((HpCycleEventData)data).GetDetail();
            // A missing detail or no active appeal time both mean nothing remains.
            if (sDetail == null || sDetail.cycle.appealTime == null)
            {
                return System.TimeSpan.Zero;
            }
            // Remaining time is derived from the appeal period's end, endAt, through
            // HpDef.RemainingTime.
            return HpDef.RemainingTime(sDetail.cycle.appealTime.endAt);
        }

        // Normal and unmatched types have no appeal time.
        return System.TimeSpan.Zero;
    }

    /// <summary>
    /// 全力応援の追加倍率取得
    /// </summary>
    /// <param name="eQuestType"></param>
    /// <returns></returns>
    public static int GetAppealTimeAdditionalPercent(this HpDef.eQUEST_TYPE eQuestType)
    {
        if(eQuestType.IsMarathon())
        {
            // Marathon reads the percentage straight from the marathon screen's appeal-time data,
            // with no null check on what GetAppealTime returns.
            return HpScreenMarathonEvent.GetAppealTime().totalAdditionalPercent;
        }
        if (eQuestType.IsCycle())
        {
            // Cycle uses the same guard chain as GetRemainingAppealTime; every failed step returns
            // 0, so 0 also stands for no bonus.
            var data = HpEventContainer.I.GetInSessionEvent();
            if (data == null)
            {
                return 0;
            }
            var type = data.GetEventType();
            if (type != eEVENT_TYPE.CYCLE)
            {
                var sDataType = data.GetType();
                Debug.Assert(false, c_ASSERT_PREFIX + "Event data type is invalid. : " + sDataType);
                return 0;
            }

            var sDetail = ((HpCycleEventData)data).GetDetail();
            if (sDetail == null || sDetail.cycle.appealTime == null)
            {
                return 0;
            }
            // totalAdditionalPercent is returned as given, for example 20 for a 20 percent bonus;
            // nothing here scales or clamps it.
            return sDetail.cycle.appealTime.totalAdditionalPercent;
        }

        return 0;
    }

    /// <summary>
    /// 全力応援の残りライブ回数取得
    /// </summary>
    /// <param name="eQuestType"></param>
    /// <returns></returns>
    public static int GetAppealTimeRemainCount(this HpDef.eQUEST_TYPE eQuestType)
    {
        // For marathon the count is not used and is always 0, which matches its time-only appeal
        // window.
        if (eQuestType.IsMarathon())
        {
            // 籠城時は無効な値。
            return 0;
        }
        if (eQuestType.IsCycle())
        {
            // Same in-session cycle event checks as the two methods above, each failing step
            // returning 0.
            var data = HpEventContainer.I.GetInSessionEvent();
            if (data == null)
            {
                return 0;
            }
            var type = data.GetEventType();
            if (type != eEVENT_TYPE.CYCLE)
            {
                var sDataType = data.GetType();
                Debug.Assert(false, c_ASSERT_PREFIX + "Event data type is invalid. : " + sDataType);
                return 0;
            }

            var sDetail = ((HpCycleEventData)data).GetDetail();
            if (sDetail == null || sDetail.cycle.appealTime == null)
            {
                return 0;
            }
            // Remaining number of lives in the current cycle appeal period.
            return sDetail.cycle.appealTime.remainLiveCount;
        }

        // Normal and unmatched types have no appeal count.
        return 0;
    }

    /// <summary>
    /// クエストごとのキャラベストの発表前読み取りタイプ取得。
    /// </summary>
    /// <param name="eQuestType"></param>
    /// <returns></returns>
    public static HpDef.eCHARAGEKI GetCharagekiTypeBefore(this HpDef.eQUEST_TYPE eQuestType)
    {
        // Picks the pre-announcement script kind for each quest type.
        if(eQuestType.IsNormal())
        {
            return HpDef.eCHARAGEKI.MAIN_QUEST_BEFORE;
        }
        if(eQuestType.IsMarathon())
        {
            return HpDef.eCHARAGEKI.MARATHON_QUEST_BEFORE;
        }
        if(eQuestType.IsCycle())
        {
            return HpDef.eCHARAGEKI.CYCLE_QUEST_BEFORE;
        }

        // An unmatched type falls back to the main quest kind.
        return HpDef.eCHARAGEKI.MAIN_QUEST_BEFORE;
    }

    /// <summary>
    /// クエスト用キャンセルメッセージデータ取得。
    /// </summary>
    /// <param name="eQuestType"></param>
    /// <returns></returns>
    public static HpWorkPartCancelPack GetWorkCancelPack(this HpDef.eQUEST_TYPE eQuestType, HpDef.eCANCEL_WORK_SCENE eScene)
    {
        // キャンセル可能かとか、平常時状態のパターンで呼んでね。

        // プロデュースパートで毎回何かできるとき。
        if (eScene == HpDef.eCANCEL_WORK_SCENE.PRODUCE_SELECT)
        {
            // The outer branch picks the scene and the inner branch the quest type. In
            // PRODUCE_SELECT only event types get a pack, marathon with the SS window and cycle
            // with the SL one.
            if (eQuestType.IsMarathon())
            {
                return HpWorkPartCancelPack.Make(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS, "produce/cancel_marathon");
            }
            if (eQuestType.IsCycle())
            {
                return HpWorkPartCancelPack.Make(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SL, "produce/cancel_cycle");
            }
        }
        // イベントスクリーンで、”プロデュースしよう”と言っているとき。
        else if (eScene == HpDef.eCANCEL_WORK_SCENE.EVENT_TOP)
        {
            // On the event top screen only a normal quest in progress gets a cancel pack.
            if (eQuestType.IsNormal())
            {
                return HpWorkPartCancelPack.Make(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS, "event/cancel_work");
            }
        }
        // デッキ編成画面でユーザ操作を求めるとき。
        else if (eScene == HpDef.eCANCEL_WORK_SCENE.DECK_EDIT)
        {
            // DECK_EDIT is the one scene where every type gets a pack: cycle has its own message
            // and every other type, normal and marathon included, shares exit_produce.
            if (eQuestType.IsCycle())
            {
                return HpWorkPartCancelPack.Make(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SL, "deckedit/exit_cycle");
            }
            else
            {
                return HpWorkPartCancelPack.Make(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SL, "deckedit/exit_produce");
            }
        }
        // ミッション画面でユーザ操作を求めるとき。
        else if (eScene == HpDef.eCANCEL_WORK_SCENE.MISSION)
        {
            // The mission screen has a separate message for each of the three types, each with its
            // own window size.
            if (eQuestType.IsNormal())
            {
                return HpWorkPartCancelPack.Make(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS, "mission/cancel_work_normal");
            }
            if (eQuestType.IsMarathon())
            {
                return HpWorkPartCancelPack.Make(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SM, "mission/cancel_work_marathon");
            }
            if (eQuestType.IsCycle())
            {
                return HpWorkPartCancelPack.Make(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SL, "mission/cancel_work_cycle");
            }
        }
        // Workシークエンスでユーザ操作を求めるとき。
        else if (eScene == HpDef.eCANCEL_WORK_SCENE.WORK)
        {
            // Inside the work sequence each type has its own message; cycle uses the SM window and
            // the other two use SS.
            if (eQuestType.IsNormal())
            {
                return HpWorkPartCancelPack.Make(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS, "work/cancel_produce_normal");
            }
            if (eQuestType.IsMarathon())
            {
                return HpWorkPartCancelPack.Make(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SS, "work/cancel_produce_marathon");
            }
            if (eQuestType.IsCycle())
            {
                return HpWorkPartCancelPack.Make(HpDef.eDIALOGPATHTYPE.MESSAGE_WINDOW_SM, "work/cancel_produce_cycle");
            }
        }

        // Any scene and type pair not matched above, such as PRODUCE_SELECT with NORMAL or
        // EVENT_TOP with CYCLE, returns the default struct. Callers must treat that as no pack.
        return default(HpWorkPartCancelPack);
    }
}

/// <summary>
/// プロデュースパートの実行状態情報
/// </summary>
public struct HpWorkPartProgressInfo
{
    /// <summary>
    /// プロデュースパートをローカルのフラグで確認しているか
    /// </summary>
    public bool isInPogressByLocal;

    /// <summary>
    /// プロデュースパートを鯖通信の返答で確認しているか
    /// </summary>
    public bool isInPogressByServer;

    /// <summary>
    /// プロデュースパートをローカルのフラグ or 鯖通信の返答で確認しているか
    /// もし、isInProgressByXXXXが何かしら間違っていたら、これを検証に使うこと。
    /// </summary>
    public bool isInPogress;

    /// <summary>
    /// デバッグログ用
    /// </summary>
    public override string ToString()
    {
        // Puts the combined flag first, then the local and server flags, so a log line shows which
        // source disagrees.
        return "Is in Progress :  Both - " + isInPogress + " Local - " + isInPogressByLocal + " Server - " + isInPogressByServer;
    }
}

/// <summary>
/// ステージモチベーション報酬構造体
/// </summary>
[System.Serializable]
public class HpWorkPartChallengeStageResult
{
    /// <summary>
    /// モチベーションデータ
    /// </summary>
    public HpMotivation[] motivaions;

    /// <summary>
    /// チェック
    /// </summary>
    /// <returns></returns>
    public bool Validate()
    {
        // True only when the array exists and holds exactly five entries; null, four or six
        // entries all give false.
        return motivaions != null && motivaions.Length == 5;
    }
}
