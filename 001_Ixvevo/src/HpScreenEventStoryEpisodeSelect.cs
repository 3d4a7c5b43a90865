/*
 * Drives the episode list for one event. Data handed over through the static SetInputParam is
 * moved into members in Awake, and the event then builds its released and next dramas. A loading
 * callback fetches the background and focus card art before Start fills the scroll list. Rows get
 * their drama through SetDataToItem by index. Row actions feed back through AddNewDramaId,
 * RemoveNewDramaId and SetInputParamSelf, so a reopened screen finds its data in the statics
 * again.
 */
using DG.Tweening;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class HpScreenEventStoryEpisodeSelect : MonoBehaviour {

    private enum eLOAD_STATE {
        REQ_SPRITE = 0,
        WAIT = 1,
        END = 2,
    }
    /// <summary>
    /// Two async loads must finish: the background sprite and the focus card standing sprite.
    /// </summary>
    private const int c_loadingNum = 2;
    private const string c_dateFormatString = "M/d H:mm";

    /// <summary>
    /// Current instance, read by the list rows; cleared in OnDestroy.
    /// </summary>
    public static HpScreenEventStoryEpisodeSelect I = null;
    /// <summary>
    /// Static handoff slots, set before the screen loads and emptied in Awake so each value is
    /// consumed once.
    /// </summary>
    private static HpEventOpenedData s_eventData = null;
    private static HpResponseUserDramas s_userDramas = null;

    public HpScreen screen = null;

    public HpScrollList scrollList = null;
    public Image imageFocusCard = null;
    public Text textEventTerm = null;

    private int mbrLoadEndCount = 0;
    private eLOAD_STATE mbrCurrentState = eLOAD_STATE.REQ_SPRITE;
    private bool mbrIsEventInSession = false;
    private HpEventOpenedData mbrEventData = null;
    private HpResponseUserDramas mbrUserDramas = null;

    /// <summary>
    /// 必要な引数をセットする
    /// </summary>
    public static void SetInputParam(HpEventOpenedData pEventData, HpResponseUserDramas pUserDramas) {
        s_eventData = pEventData;
        s_userDramas = pUserDramas;
    }

    void Awake() {
        I = this;

        // Precondition: SetInputParam has been called before this screen is created.
        mbrEventData = s_eventData;
        s_eventData = null;
        mbrUserDramas = s_userDramas;
        s_userDramas = null;
        CheckObject();

        // Dramas are built in Awake because Start sizes the list from them and ReqSprite needs the
        // focus card number.
        mbrEventData.CreateEventDramas(mbrUserDramas);
        HpLoadingManager.SetLoadingProcessOnAwake(cbOnLoading, false);
    }

	// Use this for initialization
	void Start () {
        HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.BGM, gameObject.name, HpAcbManager.eBGM_CUE_ID.BGM0007_PROFILE, true, 0L, 0.3f);
        HpUIScreenTitle.Load(this.transform, "story/event_story"
            , cbOnClickedBackButton);
        HpGlobalMenu.Load(this.transform);

        long serverTimeUnix = HpAPIManager.GetServerTime();
        // Start is exclusive and end inclusive: the event counts as running when startAt < now <=
        // endAt, in server unix time.
        mbrIsEventInSession = (mbrEventData.eventData.startAt < serverTimeUnix) && (serverTimeUnix <= mbrEventData.eventData.endAt);
        if (mbrIsEventInSession) {
            var sStart = HpDef.ConvertUnixTimeToLocalTime(mbrEventData.eventData.startAt);
            var sEnd = HpDef.ConvertUnixTimeToLocalTime(mbrEventData.eventData.endAt);

            var sStartStr = HpDef.FormatDateToString(sStart, c_dateFormatString);
            var sEndStr = HpDef.FormatDateToString(sEnd, c_dateFormatString);
            textEventTerm.text = sStartStr + "〜" + sEndStr + HpLocalizeManager.GetMessage("common/until").message;
        }
        else {
            // Outside the event period the whole term panel, the text's parent, is hidden.
            textEventTerm.transform.parent.gameObject.SetActive(false);
        }

        // One row per next drama plus one per released drama; for example, 1 next and 3 released
        // give 4 rows.
        scrollList.itemNumPerGroup = (mbrEventData.releasedDramas.Count + mbrEventData.nextDramas.Count);
        scrollList.Create();
	}

    void OnDestroy() {
        if (HpCommonBgManager.I != null) {
            HpCommonBgManager.I.HideImageBackground();
        }
        I = null;
    }

    private void cbOnLoading() {
        // Progress goes 0, 1, 2 of c_loadingNum as the two loads finish.
        HpLoadingManager.SetProgress(mbrLoadEndCount, c_loadingNum);
        switch ( mbrCurrentState) {
        //サムネイル読み込み
        case eLOAD_STATE.REQ_SPRITE:
            // ReqSprite switches to WAIT at once, so the requests go out a single time;
            // CountFinishedLoading later moves the state to END.
            ReqSprite();
            break;
        case eLOAD_STATE.WAIT:
            break;
        case eLOAD_STATE.END:
            HpLoadingManager.EndLoading();
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// バックボタンが押された時のイベント
    /// </summary>
    public void cbOnClickedBackButton() { 
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.EVENT_STORY_SELECT, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    /// <summary>
    /// Itemにデータをセットする
    /// </summary>
    /// <param name="item"></param>
    /// <param name="sIndex"></param>
    public void SetDataToItem(HpScreenEventStoryEpisodeSelectItem item, int sIndex) { 
        //次の週間情報表示
        if(sIndex < mbrEventData.nextDramas.Count) {
            // Next dramas take the first indices and are shown locked, without a new mark.
            item.SetData(mbrEventData.nextDramas[sIndex], false, true);
        }
        //リリースされているドラマ
        else{
            // Shifts past the next dramas; with 1 next drama, index 1 maps to releasedDramas[0].
            sIndex -= mbrEventData.nextDramas.Count;
            if(sIndex < mbrEventData.releasedDramas.Count) {
                // A released drama is marked new while its id is in the user's newDramaIds.
                bool sIsNew = mbrUserDramas.newDramaIds.Contains((int)mbrEventData.releasedDramas[sIndex].keyId);
                item.SetData(mbrEventData.releasedDramas[sIndex], sIsNew, false);
            }
        }
    }

    public bool CheckIsEventInSession() { 
        return mbrIsEventInSession;
    }

    /// <summary>
    /// 自分の遷移に必要データを追加する
    /// </summary>
    public void SetInputParamSelf() { 
        // Puts the current data back into the static slots so the next load of this screen, after
        // a drama or a reload, picks it up in Awake.
        s_eventData = mbrEventData;
        s_userDramas = mbrUserDramas;
    }

    /// <summary>
    /// リリードラマでNewアイコンが着いているものの追加
    /// </summary>
    /// <param name="sDramaId"></param>
    public void AddNewDramaId(int sDramaId) {

        // Adding to both lists makes the drama count as released and new when CreateEventDramas
        // runs on the reloaded screen.
        mbrUserDramas.dramaIds.Add(sDramaId);
        mbrUserDramas.newDramaIds.Add(sDramaId);
    }

    /// <summary>
    /// 閲覧したドラマリストを更新
    /// </summary>
    /// <param name="sDramaId"></param>
    public void RemoveNewDramaId(int sDramaId) {
        mbrUserDramas.newDramaIds.Remove(sDramaId);
    }

    void CheckObject() {
    }

    private void ReqSprite() {
        //背景
        var sThumbPathList = new List<string>() { mbrEventData.eventData.episodeImagePath };
        HpSpriteManager.RequestSprites(sThumbPathList, (spriteList) => {
            // Only one path was requested, so only the first sprite is used.
            HpCommonBgManager.I.ShowImageBackground(spriteList[0]);

            CountFinishedLoading();
        });
        var cardCostume = mbrEventData.GetFocusCardCostume();
        cardCostume.GetSpriteStanding((pFocusSprite) => {

            imageFocusCard.sprite = pFocusSprite;
            imageFocusCard.SetNativeSize();

            CountFinishedLoading();
        });
        mbrCurrentState = eLOAD_STATE.WAIT;
    }

    private void CountFinishedLoading() {
        ++mbrLoadEndCount;
        // Each callback counts once; the second one moves to END so cbOnLoading ends loading.
        if (mbrLoadEndCount >= c_loadingNum) {
            mbrCurrentState = eLOAD_STATE.END;
        }
    }
}
