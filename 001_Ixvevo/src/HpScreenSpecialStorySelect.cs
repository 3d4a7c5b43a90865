using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using DG.Tweening;

public class HpScreenSpecialStorySelect : HpDramScrollViewScrollBase {
    // GUI
    public HpButtonEX   drumScrollPrevButton;
    public HpButtonEX   drumScrollNextButton;
    /// <summary>
    /// Templates for the nested drama list; the large one is used when the first master drama found
    /// for the story has a thumbnail path.
    /// </summary>
    public HpScrollItem defaultSizeScrollItem;
    public HpScrollItem largeSizeScrollItem;

    //====================
    private enum eLOADSTATE {
        REQ_API,
        REQ_SPRITE,
        WAIT,
        END
    }

    /// <summary>
    /// Made by casting each story's displayType, so a value of 0 means DEFAULT and 1 means
    /// RELEASED_DRAMA_FIRST; the member order must match those values.
    /// </summary>
    private enum eSORTTYPE {
        DEFAULT,
        RELEASED_DRAMA_FIRST
    }

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the drum and list items read all their data through
    /// it.
    /// </summary>
    public  static       HpScreenSpecialStorySelect I;
    /// <summary>
    /// Result of the last finished drama, stored by the drama's end action;
    /// CreateReleasedItemDialogs reads it once and then clears it.
    /// </summary>
    public static        HpResponseEndDrama s_responseEndDrama;
    /// <summary>
    /// Preset responses; ReqAPI reuses them only when all three are non-null, and OnDestroy clears
    /// them.
    /// </summary>
    private static       HpResponseUserDramas s_resUserDramas;
    private static       HpResponseExtraStories s_resExtraStories;
    private static       HpResponseItemDramaEvents s_resItemDramaEvents;
    private eLOADSTATE   mbrLoadState;
    /// <summary>
    /// Progress counters: the loading bar shows (APIs done + loads done) out of 3 + 1, so after two
    /// responses it reads 2 of 4.
    /// </summary>
    private int          mbrFinishedAPINum;
    private int          mbrFinishedLoaingNum;
    private int          c_apiNum     = 3;
    private int          c_loadingNum = 1;


    /// <summary>
    /// Logo sprites keyed by imagePath; SetDataToDrumScrollItem looks each story's logo up here by
    /// that key.
    /// </summary>
    private Dictionary<string, Sprite> mbrSpritePool = new Dictionary<string, Sprite>();

    private HpSpriteManagerHelper     mbrSpriteManagerHelper;
    private HpResponseUserDramas      mbrResUserDramas;
    private HpResponseExtraStories    mbrResExtraStories;
    private HpResponseItemDramaEvents mbrResItemDramaEvents;
    /// <summary>
    /// Stays -1 until a drum item is centered; it lets a drum item skip rebuilding when it is
    /// centered again, and it is saved as the focus to return to.
    /// </summary>
    private int mbrSelectedDrumScrollIndex = -1;
    private HpResponseExtraStory mbrCurrentSelectedStory;

    /// <summary>
    /// Queues the reward dialogs; Update drives it every frame so they open one after another.
    /// </summary>
    private HpReservedDialogProcessor mbrDialogProcessor = new HpReservedDialogProcessor ();


    //====================
    // 戻り先画面
    private static int s_initFocusEventIndex = -1;
    /// <summary>
    /// Static, so the chosen back target holds across screen instances until it is set again.
    /// </summary>
    private static HpDef.eSCREENPATHTYPE s_backScreen = HpDef.eSCREENPATHTYPE.STORY_FILE;


    //============================================================

    public static void SetInputParam(HpResponseUserDramas resUserDramas, HpResponseExtraStories resExtraStories, HpResponseItemDramaEvents resItemDramaEvents) {
        // If any of the three is left null, ReqAPI ignores all of them and fetches all three
        // again.
        s_resUserDramas = resUserDramas;
        s_resExtraStories = resExtraStories;
        s_resItemDramaEvents = resItemDramaEvents;
    }

    // 戻り先設定
    public static void SetScreenPathTypeToBack(HpDef.eSCREENPATHTYPE eScreen) {
        s_backScreen = eScreen;
    }

    public static void SetInitFocusEventIndex(int sIndex) {
        // Start applies this index once, only when it falls inside the story count, and then
        // resets it.
        s_initFocusEventIndex = sIndex;
    }

    void Awake() {
        I = this;
        HpLoadingManager.SetLoadingProcessOnAwake(CbOnLoading, false);
    }

    void Start () {
        HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.BGM, gameObject.name, HpAcbManager.eBGM_CUE_ID.BGM0007_PROFILE);
        HpUIScreenTitle.Load(transform, "story/extra_story", CbOnClickedBackButton, HpDef.eSCREEN_TITLE_TYPE.STANDARD);
        HpGlobalMenu.Load(transform, null);
        InitScrollData();
        // One drum entry for each story left after CountFinishAPI removed stories with no dramas.
        int itemNum = mbrResExtraStories.extraStories.Count;
        scrollList.itemNumPerGroup = itemNum;
        scrollList.Create(0);
        if (0 <= s_initFocusEventIndex && s_initFocusEventIndex < itemNum) {
            SetScrollPosition(s_initFocusEventIndex);
        }
        // Reset so a later entry without a new index starts at the first story.
        s_initFocusEventIndex = -1;
        drumScrollPrevButton.OnClickUp(SelectPrevScrollItem);
        drumScrollNextButton.OnClickUp(SelectNextScrollItem);
        // Runs after the lists are built, so the reward dialogs queue on top of the finished
        // screen.
        CreateReleasedItemDialogs();
    }
	
	void Update () {
        UpdateScrollView();
        mbrDialogProcessor.Update();
    }

    void OnDestroy() {
        I = null;
        // Clearing the presets makes the next instance fetch again unless SetInputParam is called
        // first.
        s_resUserDramas = null;
        s_resExtraStories = null;
        s_resItemDramaEvents = null;
        // The helper exists only once ReqSprite has run.
        if (mbrSpriteManagerHelper != null) {
            mbrSpriteManagerHelper.Destroy();
        }
    }

    public static void SetOpenDialogItem(HpResponseEndDrama endDrama) {
        s_responseEndDrama = endDrama;
    }

    //============================================================

    public void CbOnLoading() {
        // Progress is reported before the state is handled, so it shows the count from the
        // previous call.
        HpLoadingManager.SetProgress(mbrFinishedAPINum + mbrFinishedLoaingNum, c_apiNum + c_loadingNum);
        switch (mbrLoadState) {
            case eLOADSTATE.REQ_API:
                ReqAPI();
                break;
            case eLOADSTATE.REQ_SPRITE:
                ReqSprite();
                break;
            case eLOADSTATE.END:
                // Checking first means that later calls in END do not end the loading a second
                // time.
                if (HpLoadingManager.IsProcessingLoading(HpLoadingManager.eLOADTYPE.SCREEN)) {
                    HpLoadingManager.EndLoading();
                }
                break;
            default:
                break;
        }
    }

    public void CbOnClickedBackButton() {
        HpUIManager.ReqScreen(s_backScreen);
    }

    //////////////////////////////////////////////////////////////////////
    //API
    //////////////////////////////////////////////////////////////////////
    private void ReqAPI() {
        // With presets, CountFinishAPI is called three times so the same filter and sort run, and
        // the third call moves the state straight to REQ_SPRITE.
        if (s_resUserDramas != null && s_resExtraStories != null && s_resItemDramaEvents != null) {
            mbrResUserDramas = s_resUserDramas;
            mbrResExtraStories = s_resExtraStories;
            mbrResItemDramaEvents = s_resItemDramaEvents;
            for (int i = 0; i < c_apiNum; ++i) {
                CountFinishAPI();
            }
        }
        else {
            // Extra stories and item drama events are sent together as one parallel cluster, and
            // user dramas as a separate request; each callback counts one completion.
            HpAPICacheCluster apiCluster = new HpAPICacheCluster();
            HpRequestGeneric parameter = new HpRequestGeneric();
            parameter.user_id = HpDef.GetUserID();

            apiCluster.AddCache<HpResponseExtraStories>(HpAPIDef.eAPITYPE.EXTRA_STORIES,
                (HpResponseExtraStories res) => {
                    mbrResExtraStories = res;
                    CountFinishAPI();
                },
                parameter
            );

            apiCluster.AddCache<HpResponseItemDramaEvents>(HpAPIDef.eAPITYPE.ITEM_DRAMA_EVENTS,
                (HpResponseItemDramaEvents res) => {
                    mbrResItemDramaEvents = res;
                    CountFinishAPI();
                },
                parameter
            );

            HpAPIManager.ReqAPIParallel(apiCluster);

            HpAPIManager.ReqAPI<HpResponseUserDramas>(HpAPIDef.eAPITYPE.USER_DRAMAS,
                (HpResponseUserDramas res) => {
                    mbrResUserDramas = res;
                    CountFinishAPI();
                },
                parameter
            );

            // WAIT makes later loading calls do nothing until the callbacks move the state on.
            mbrLoadState = eLOADSTATE.WAIT;
        }
    }

    void CountFinishAPI() {
        mbrFinishedAPINum++;
        // All three responses are needed here, because filtering and sorting read the user's
        // released dramas. For example, a story whose dramas are all unreleased and none
        // releasable now ends with an empty list and is removed below.
        if (mbrFinishedAPINum >= c_apiNum) {
            for (int i = 0; i < mbrResExtraStories.extraStories.Count; i++) {

                // 公開しているdramasを取出し
                mbrResExtraStories.extraStories[i].dramas = FilterResponseDramas(mbrResExtraStories.extraStories[i].dramas);

                // ソートタイプを取得しdramasをソートする
                eSORTTYPE sortType = (eSORTTYPE) mbrResExtraStories.extraStories[i].displayType;
                mbrResExtraStories.extraStories[i].dramas = SortResponseDramas(mbrResExtraStories.extraStories[i].dramas, sortType);

            }
            // This removal shifts the indices, so the drum and focus indices refer to the filtered
            // list.
            mbrResExtraStories.extraStories.RemoveAll(pExtraStory => pExtraStory.dramas.Count == 0);
            mbrLoadState = eLOADSTATE.REQ_SPRITE;
        }
    }

    //////////////////////////////////////////////////////////////////////
    //Sprite
    //////////////////////////////////////////////////////////////////////
    private void ReqSprite() {
        // Each distinct path is requested once; the loop at 214 removes duplicates, which matters
        // because Dictionary.Add throws on a duplicate key.
        mbrSpriteManagerHelper = new HpSpriteManagerHelper();
        List<string> pathList = new List<string>();
        foreach (HpResponseExtraStory extraStory in mbrResExtraStories.extraStories) {
            string path = extraStory.imagePath;
            if (!pathList.Contains(path)) {
                pathList.Add(path);
            }
        }

        mbrSpriteManagerHelper.RequestSprites (pathList, (spriteList) => {
            // Sprites are paired with paths by position, up to the shorter of the two lists.
            for (int i = 0; i < pathList.Count && i < spriteList.Count; i++) {
                mbrSpritePool.Add(pathList[i], spriteList[i]);
            }
            mbrFinishedLoaingNum++;
            mbrLoadState = eLOADSTATE.END;
        });
        mbrLoadState = eLOADSTATE.WAIT;

    }

    private void CreateReleasedItemDialogs() {
        //対象アイテム、勲章カードのダイアログを表示する
        if (s_responseEndDrama != null && s_responseEndDrama.rewards.Any()) {

            List<HpResponseEndDramaItem> pItemList = new List<HpResponseEndDramaItem> ();
            List<HpResponseEndDramaItem> pMemorialCardList = new List<HpResponseEndDramaItem>();

            for (int i = 0; i < s_responseEndDrama.rewards.Count; i++) {
                HpResponseEndDramaItem pEndDramaItem = s_responseEndDrama.rewards [i];
                var majorType = HpDef.SearchItemMajorTypeEnum (pEndDramaItem.itemType);

                if (majorType != HpDef.eMAJOR_ITEM.MEMORIAL_CARD) {
                    pItemList.Add (pEndDramaItem);
                } else {
                    pMemorialCardList.Add(pEndDramaItem);
                }
            }

            if (pItemList.Count > 0) {
                mbrDialogProcessor.AddDialog(() => {

                    HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.IDOL_MEMORY_REWARD);
                    // The item dialog shows only the first non-memorial reward.
                    HpDialogIdolMemoryReward.I.UpdateGui(pItemList[0]);
                });
            }

            if (pMemorialCardList.Count > 0) {
                mbrDialogProcessor.AddDialog(() => {
                    // Card ids are gathered when the dialog runs, from the list captured by the
                    // closure.
                    var resItemIds = new int[pMemorialCardList.Count];
                    for (var i = 0; i < pMemorialCardList.Count; ++i) {
                        resItemIds[i] = pMemorialCardList[i].itemId;
                    }
                    HpDialogReleasedMemorialCards.SetInputParameter(resItemIds, null, false);
                    HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.RELEASE_MEMORIAL_CARD);
                });
            }

            //ダイアログ表示済み
            s_responseEndDrama = null;
        }
    }

    /// <summary>
    /// Works on a copy and keeps a drama when the user has released it or when it can be released
    /// now; only dramas that fail both checks are dropped.
    /// </summary>
    private List<HpExtraDrama> FilterResponseDramas(List<HpExtraDrama> pExtraDrams) {
        List<HpExtraDrama> pCloneExtraDrams = new List<HpExtraDrama>(pExtraDrams);

        pCloneExtraDrams.RemoveAll(pDrama => !mbrResUserDramas.CheckIsReleased(pDrama.id) && !pDrama.CanReleaseAtNow());

        return pCloneExtraDrams;
    }

    //ドラマのソート処理(デフォルトでソートした後に値に合わせて再度ソートする様にオーダを整えている)
    private List<HpExtraDrama> SortResponseDramas(List<HpExtraDrama> pExtraDrams, eSORTTYPE eSortType) {

        List<HpExtraDrama> pSortExtraDrams = null;

        // OrderByDescending is a stable sort. DEFAULT puts the highest priority first.
        // RELEASED_DRAMA_FIRST sorts true before false, then by priority, so a released drama with
        // priority 1 comes before an unreleased one with priority 5.
        switch (eSortType) {
            case eSORTTYPE.DEFAULT:
                //デフォルトはMaster Dramasにあるdisplayは大きい順にソートする
                pSortExtraDrams = pExtraDrams.OrderByDescending(pDrama => pDrama.GetPriority()).ToList();

                break;
            case eSORTTYPE.RELEASED_DRAMA_FIRST:

                //解放済みが先に表示される様にソートする
                pSortExtraDrams = pExtraDrams.OrderByDescending(pDrama => mbrResUserDramas.CheckIsReleased(pDrama.id)).ThenByDescending(pDrama => pDrama.GetPriority()).ToList();

                break;
            default:
                break;
        }

        return pSortExtraDrams;
    }

    //////////////////////////////////////////////////////////////////////
    //全体的にはこっちで処理すべきではない
    //////////////////////////////////////////////////////////////////////

    //doram scrollview settings
    public void SetDataToDrumScrollItem(HpScreenSpecialStorySelectDrumItem item, int sItemIndex) {
        //set image sprite
        HpResponseExtraStory resExtraStory = mbrResExtraStories.extraStories[sItemIndex];
        // Counts every master drama of this story, not just the filtered list, so dramas hidden
        // from the list still lower the rate.
        HpMasterDrama[] masterDramas = HpMasterManager.GetMasterDramas().Values.Where(pDrama => pDrama.extraStoryId == resExtraStory.id).ToArray();

        item.logoImage.sprite = mbrSpritePool [resExtraStory.imagePath];

        //set releaseRate
        item.titleText.text = resExtraStory.title;
        var releaesedCharageki = masterDramas.Count(masterDrama => mbrResUserDramas.CheckIsReleased((int)masterDrama.keyId));
        // Floored percentage: 3 of 4 released gives 75, and 199 of 200 gives 99 rather than 100.
        var releaseRate = Mathf.Floor((float)releaesedCharageki / (float)masterDramas.Length * 100.0f);
        item.releaseRateText.text = releaseRate.ToString();

        // A complete story shows the complete mark and never the new badge.
        if (releaseRate >= 100) {
            item.completeImage.SetActive(true);
            item.newImage.SetActive(false);
        } else {
            item.completeImage.SetActive(false);
            item.newImage.SetActive(masterDramas.Any(masterDrama => mbrResUserDramas.CheckIsNewDrama((int)masterDrama.keyId)));
        }

        // 現在時間が公開開始日時以降かどうか
        bool isDgAfterStart = resExtraStory.dramas.Any (pDrama => !pDrama.CanReleaseAtNow());
        if(isDgAfterStart){
            item.releaseRateText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The centered drum item calls this before it sizes and creates the nested list, which then
    /// reads mbrCurrentSelectedStory.
    /// </summary>
    public void SetCurrentStory(int sItemIndex) {
        mbrSelectedDrumScrollIndex = sItemIndex;
        mbrCurrentSelectedStory = mbrResExtraStories.extraStories[sItemIndex];
    }

    public int CountScrollItemNum() {
        return mbrCurrentSelectedStory.dramas.Count;
    }

    public void ItemSelected(int sItemIndex) {
        drumScrollPrevButton.gameObject.SetActive(sItemIndex > 0);
        drumScrollNextButton.gameObject.SetActive(sItemIndex + 1 < mbrResExtraStories.extraStories.Count);
    }

    public void SetDataToScrollListItem(HpScreenSpecialStorySelectScrollItem item) {
        int index = item.scrollItem.itemIndex;
        // The index is the position in the current story's filtered and sorted dramas.
        HpExtraDrama resDrama = mbrCurrentSelectedStory.dramas[index];
        HpResponseExtraStory pExtraStory = GetSelectedExtraStory();

        HpItemDramaEvent itemDgEvent = null;

        if(pExtraStory != null) {

            if(resDrama.IsEventType(HpDef.eCHARAGEKI_EVENT.ITEM_EVENT)) {
                
                //アイテムイベントの場合はアイテム取得イベントのマスタを取得する
                int pItemDramaEvent = resDrama.GetEventId();

                // Looked up by the drama's event id; the result stays null if no event matches.
                itemDgEvent = I.GetItemDramaEvent(pItemDramaEvent);
            }
        }

        // マスターData取得
        HpMasterDrama currentDrama = HpMasterManager.GetMasterDramas().Values.FirstOrDefault(pMaster => (int)pMaster.keyId == resDrama.id);
        item.textTitle.text = currentDrama.title;
        item.newIcon.SetActive(mbrResUserDramas.CheckIsNewDrama((int)currentDrama.keyId));

        //ドラマがマスタに紐づけてなかったら普通にイベントダイアログを開かせる
        if(itemDgEvent == null) {

            // 未開放の場合の処理
            if(!mbrResUserDramas.CheckIsReleased((int)currentDrama.keyId)) {
                item.disableObject.SetActive(true);
                item.textUnlockCondition.text = currentDrama.releaseConditionText;

                //現在時刻が開始日時を超えているかどうか
                bool isDgExceedStart = resDrama.endAt <= HpDef.GetCurrentClientTime();

                item.unlockButton.gameObject.SetActive(isDgExceedStart);
                item.textUnlockCondition.gameObject.SetActive(!isDgExceedStart);
            }
        } else {

            // 未開放の場合の処理
            if(!mbrResUserDramas.CheckIsReleased((int)currentDrama.keyId)) {
                item.disableObject.SetActive(true);
                item.textUnlockCondition.text = currentDrama.releaseConditionText;

                item.unlockButton.gameObject.SetActive(true);
                item.textUnlockCondition.gameObject.SetActive(resDrama.endAt >= HpDef.GetCurrentClientTime());
            }
        }

        // Any thumbnail path hides the lock icon here; the list item loads the thumbnail itself.
        if(currentDrama.thumbnailImagePath != string.Empty) {
            item.lockIcon.gameObject.SetActive(false);
        }

        // The list item's Start reads mstDrama right after this call returns.
        item.mstDrama = currentDrama;
    }

    public int GetSelectedDrumScrollIndex(){
        return mbrSelectedDrumScrollIndex;
    }
    public HpResponseExtraStory GetSelectedExtraStory() {
        if(mbrCurrentSelectedStory != null) {
            return mbrCurrentSelectedStory;
        }
        return null;
    }

    public HpExtraDrama GetSelectedExtraDrama(int index) {
        return mbrCurrentSelectedStory.GetExtraDrama(index);
    }

    /// <summary>
    /// Returns null when no event has a matching id.
    /// </summary>
    public HpItemDramaEvent GetItemDramaEvent(int eventId) {

        HpItemDramaEvent pItemDramaEvent = mbrResItemDramaEvents.itemDramaEvents.FirstOrDefault(pEvent => pEvent.id == eventId);

        return pItemDramaEvent;
    }

    //新しく解放したドラマをローカルの解放済みリストに加える
    public void AddNewReleasedDrama(int dramaId) {
        // Changes the loaded response, which is the shared static one when it was preset; the
        // drama is also marked new for its badge.
        if (!mbrResUserDramas.dramaIds.Contains(dramaId)) {
            // The Contains check stops the id from being added twice to either list.
            mbrResUserDramas.dramaIds.Add(dramaId);
            mbrResUserDramas.newDramaIds.Add(dramaId);
        }
    }
}//====================
