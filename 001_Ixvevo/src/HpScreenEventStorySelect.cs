/*
 * Lists opened events as a grid of banners. A loading callback steps through a small state
 * machine. First it gets the opened events and the user's drama ids, either from the static
 * SetInputParam values or from two API calls. It then loads each distinct banner sprite into a
 * pool and ends loading. Grid items read their event with SetDataToItem and their banner with
 * GetPooledSprite, and use GetReleaseRateFromDramaId and HasNewDramaIds for progress and new
 * marks.
 */
using DG.Tweening;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class HpScreenEventStorySelect : MonoBehaviour {

    private enum eLOADSTATE {
        REQ_API = 0, //APIリクエスト
        REQ_SPRITE = 1, //スプライトリクエスト
        WAIT = 2, //何もしない
        END = 3, //画面表示に必要なものはすべて揃った
    }

    /// <summary>
    /// The progress total is c_apiNum + c_loadingNum = 3: two API responses and one sprite batch.
    /// </summary>
    private const int c_apiNum = 2;
    private const int c_loadingNum = 1;

    public static HpScreenEventStorySelect I;
    [SerializeField]
    public HpScrollGrid scrollGrid = null;

    /// <summary>
    /// Screen the back button returns to. It defaults to STORY_FILE when SetInputParam gets no
    /// value, and OnDestroy does not reset it.
    /// </summary>
    private static HpDef.eSCREENPATHTYPE s_backScreen = HpDef.eSCREENPATHTYPE.STORY_FILE;
    private static HpResponseUserDramas s_responseDramas = null;
    private static HpResponseEventsOpened s_responseEvents = null;

    int mbrFinishedAPINum = 0;
    int mbrFinishedLoadingNum = 0;
    eLOADSTATE mbrLoadState = eLOADSTATE.REQ_API;
    /// <summary>
    /// Banner sprites keyed by image path, filled once in ReqSprite.
    /// </summary>
    Dictionary<string, Sprite> mbrSpritePool = new Dictionary<string, Sprite>();

    private HpSpriteManagerHelper mbrSpriteManagerHelper = null;
    private HpResponseUserDramas mbrResponseDramas = null;
    private HpEventsOpenedDataList mbrEventOpenedList = null;

    /// <summary>
    /// 必要な引数をセット
    /// </summary>
    public static void SetInputParam(HpResponseUserDramas resUserDramas, HpResponseEventsOpened resEvents, HpDef.eSCREENPATHTYPE eScreen = HpDef.eSCREENPATHTYPE.STORY_FILE) {
        s_responseDramas = resUserDramas;
        s_responseEvents = resEvents;
        s_backScreen = eScreen;
    }

    void Awake() {
        I = this;
        HpLoadingManager.SetLoadingProcessOnAwake(cbOnLoading, false);
    }

    void Start() {
        HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.BGM, gameObject.name, HpAcbManager.eBGM_CUE_ID.BGM0007_PROFILE, true, 0L, 0.3f);

        //===================================
        //共通パーツ生成
        //===================================
        HpUIScreenTitle.Load(this.transform, "story/event_story"
            , cbOnClickedBackButton);
        HpGlobalMenu.Load(this.transform);

        // Needs mbrEventOpenedList, which ReqAPI sets; there is one grid item per opened event.
        scrollGrid.itemNumPerGroup = mbrEventOpenedList.events.Count;
        scrollGrid.Create();
    }

    void OnDestroy() {
        I = null;
        // Clearing the static responses makes the next visit call the APIs unless SetInputParam is
        // called again.
        s_responseDramas = null;
        s_responseEvents = null;

        if (null != mbrSpriteManagerHelper) {
            mbrSpriteManagerHelper.Destroy();
        }
    }

    public void cbOnLoading() {
        // For example, both APIs done with sprites still pending gives 2 of 3.
        HpLoadingManager.SetProgress(mbrFinishedAPINum + mbrFinishedLoadingNum, (c_apiNum + c_loadingNum));
        switch( mbrLoadState ) {
        case eLOADSTATE.WAIT:
            break;
        case eLOADSTATE.REQ_API:
            ReqAPI();
            break;
        //スプライト読み込み
        case eLOADSTATE.REQ_SPRITE:
            ReqSprite();
            break;
        case eLOADSTATE.END:
            HpLoadingManager.EndLoading();
            break;
        }
    }

    /// <summary>
    /// バックボタンが押された時のイベント
    /// </summary>
    public void cbOnClickedBackButton() {

        HpUIManager.ReqScreen(s_backScreen, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }

    /// <summary>
    /// Itemにデータをセットする
    /// </summary>
    /// <param name="item"></param>
    /// <param name="index"></param>
    public void SetDataToItem(HpScreenEventStorySelectItem item, int index) {
        item.SetData(mbrEventOpenedList.events[index]);
    }

    /// <summary>
    /// スプライトプールから引数に指定して
    /// スプライトを返すメソッド
    /// </summary>
    public Sprite GetPooledSprite(string imagePath) {
        // Only paths collected in ReqSprite are present; any other path makes the dictionary
        // indexer throw KeyNotFoundException.
        return mbrSpritePool[imagePath];
    }

    /// <summary>
    /// リリース率を求める
    /// # OPEN直後にselectされて未取得の場合は0
    /// </summary>
    public int GetReleaseRateFromDramaId(List<int> dramaIds) {
        // Null or empty input yields 0, which also keeps the division below away from zero.
        if( dramaIds == null || dramaIds.Count == 0) {
            return 0;
        }

        List<int> releasedDramaIds = mbrResponseDramas.dramaIds;
        int releasedNum = dramaIds.Count(id => releasedDramaIds.Contains(id));
        // Truncates toward zero: 3 of 4 released gives 75, and 2 of 3 gives 66.
        return ((int)((float)releasedNum / dramaIds.Count * 100));
    }

    /// <summary>
    /// ドラマIDを引数に指定して
    /// 新着ドラマかどうかチャックする
    /// </summary>
    public bool HasNewDramaIds(List<int> dramaId) {
        if( dramaId == null) {
            return false;
        }
        List<int> newIds = mbrResponseDramas.newDramaIds;
        // Returns true as soon as any given id is in the user's newDramaIds.
        foreach(int id in dramaId) {
            if( newIds.Contains(id) ) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// リリード取得済みの全てのドラマIDを返す
    /// </summary>
    public HpResponseUserDramas GetResponseDramas() {
        return mbrResponseDramas;
    }

    private void ReqAPI() {
        //前の画面で両パラメーターがセットされてる場合は
        //通信する必要がない
        if(s_responseDramas != null && s_responseEvents != null) {
            mbrResponseDramas = s_responseDramas;
            mbrEventOpenedList = new HpEventsOpenedDataList(s_responseEvents);
            // Counts both APIs as done so progress shows 2 of 3 and the state goes straight to
            // sprites.
            mbrFinishedAPINum = 2;
            mbrLoadState = eLOADSTATE.REQ_SPRITE;
        }
        else 
        {
            //APIキャッシュクラスを使って連続してAPIリクエストを飛ばす
            HpAPICacheCluster cacheCluster = new HpAPICacheCluster();

            HpRequestGeneric reqGeneric = new HpRequestGeneric();
            reqGeneric.user_id = HpDef.GetUserID();

            // The event list goes through a cache cluster sent with ReqAPIParallel, while user
            // dramas use a plain ReqAPI. Each callback calls CountFinishedAPI, so their finishing
            // order does not matter.
            cacheCluster.AddCache<HpResponseEventsOpened>(HpAPIDef.eAPITYPE.EVENT_OPENED
                , (HpResponseEventsOpened pRes) => {
                    mbrEventOpenedList = new HpEventsOpenedDataList(pRes);
                    CountFinishedAPI();
                }
                , reqGeneric);

            HpAPIManager.ReqAPIParallel(cacheCluster);

            HpAPIManager.ReqAPI<HpResponseUserDramas>(HpAPIDef.eAPITYPE.USER_DRAMAS
                , (HpResponseUserDramas pRes) => {
                    mbrResponseDramas = pRes;
                    CountFinishedAPI();
                }, reqGeneric);

            // WAIT keeps cbOnLoading from sending the requests again while responses are pending.
            mbrLoadState = eLOADSTATE.WAIT;
        }
    }

    private void CountFinishedAPI() {
        ++mbrFinishedAPINum;
        // The second response moves the state to REQ_SPRITE.
        if (mbrFinishedAPINum >= c_apiNum) {
            mbrLoadState = eLOADSTATE.REQ_SPRITE;
        }
    }

    private void ReqSprite() {
        //スプライトマネージャーヘルパーを初期化
        mbrSpriteManagerHelper = new HpSpriteManagerHelper();

        //スプライトのurlリスト
        List<string> loadSpriteList = new List<string>();

        //スプライトのリスト作成
        foreach( HpEventOpenedData openedData in mbrEventOpenedList.events ) {
            string imagePath = openedData.eventData.banner.imagePath;

            // Skips duplicate banner paths so each image is requested once and the pool's Add
            // never gets the same key twice.
            if ( !loadSpriteList.Contains(imagePath) ) {
                loadSpriteList.Add(imagePath);
            }
        }

        loadSpriteList = loadSpriteList.Distinct().ToList();

        mbrSpriteManagerHelper.RequestSprites(loadSpriteList, (spriteList) => {
            for(int i = 0; i < loadSpriteList.Count; i++) {
                // Pairs paths and sprites by index, so spriteList must follow loadSpriteList's
                // order.
                mbrSpritePool.Add(loadSpriteList[i], spriteList[i]);
            }

            mbrFinishedLoadingNum += 1;
            // One sprite batch completes the loading; END lets cbOnLoading finish.
            mbrLoadState = eLOADSTATE.END;
        }, string.Empty, true);

        // Set right after the request so cbOnLoading does not request again while the batch loads.
        mbrLoadState = eLOADSTATE.WAIT;
    }

    void CheckObject() {
    }
}
