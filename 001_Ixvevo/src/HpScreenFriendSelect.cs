using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class HpScreenFriendSelect : MonoBehaviour
{
    private const string c_LOG_HEADER = "[HpScreenFriendSelect] ";

    /// <summary>
    /// Number of steps UpdateLoadingProgress counts before it ends loading.
    /// </summary>
    private const int c_sPROGRESS_MAX = 2;  //サムネイルロード完了、リストの生成完了

    private const float c_fFACE_DURATION = 0.3f;    // FadeInとFadeOutの時間
    private const float c_fFADE_INTERVAL = 3f;  // 遷移間隔
    [SerializeField]
    private HpScrollList scrollList;

    [SerializeField]
    private HpSwitchListItem switchListItem;
    public static HpScreenFriendSelect I = null;
    private HpSongSet mbrSongSet;
    private OrDef.eDIFFICULTY mbrCurrentDifficulty;

    private int mbrLoadedSpriteCount = 0;
    private List<HpFriendDataSet> mbrFriendSetList = new List<HpFriendDataSet>();
    /// <summary>
    /// Endpoints of the next fade; CbFadeEnd swaps them so each run goes the opposite way.
    /// </summary>
    private float mbrFadeFrom = 1f;
    public float mbrFadeTo = 0f;
    private HpValueAnimator mbrFadeAnimatior
        = new HpValueAnimator();

    [System.Flags]
    public enum eFILTER
    {
        ALL = 1,                           // 全て
        CONDITION_BEST = 1 << 1,           // コンディションBest
        CONDITION_GOOD = 1 << 2,           // コンディションGood
        CLASS_FRIEND = 1 << 3,             // フレンド
        CLASS_GUEST = 1 << 4,              // ゲスト
        RARITY_SSR = 1 << 5,               // SSR
        RARITY_SR = 1 << 6,                // SR
        RARITY_R = 1 << 7,                 // R
        RARITY_N = 1 << 8,                 // N
    }

    /// <summary>
    /// The values match the integer stored in HpParamCache.s_FRIEND_SELECT_SORT, which
    /// SortingScrollList casts to this type.
    /// </summary>
    public enum eSORT
    {
        TOTAL,          // 総合力順
        RARITY,         // レア度順
        CONDITION,      // コンディション順
        FAN,            // ファン数順
        IDLE_ID         // アイドルID順
    }

    public void Awake()
    {
        I = this;
    }

    public void OnDestroy()
    {
        I = null;

        // スプライトの破棄
        Dictionary<int, HpMasterMedals> data = HpMasterManager.GetMasterData<HpMasterMedals>();
        // Unloads the sprite of every medal master entry when the screen goes away.
        foreach (HpMasterMedals medal in data.Values)
        {
            medal.UnloadSprite();
        }
    }

	void Start ()
    {
        Init();
    }

    void Update()
    {
        // The animator is advanced only while a fade is running; between fades it rests until
        // CbFadeEnd starts the next one.
        if (mbrFadeAnimatior.IsEnd())
        {
            return;
        }
        mbrFadeAnimatior.MainUpdate();
    }

    //--------------------------------------------------------------------------------
    // 初期化
    //--------------------------------------------------------------------------------
    private void Init()
    {
        CheckInitObjects();

        PlayFadeAnimator();
    }

    // FadeAnimatior開始
    private void PlayFadeAnimator()
    {
        // After a 3 second wait the value fades from 1 to 0 over 0.3 seconds. The end handler is
        // registered at once, before the wait elapses, so it is in place when this first fade
        // finishes.
        HpWait.WaitSeconds(c_fFADE_INTERVAL, 
            () => mbrFadeAnimatior.Animate(
                mbrFadeFrom,
                mbrFadeTo,
                c_fFACE_DURATION,
                HpAnimPlayer.eEASETYPE.EASE_OUT,
                4
            )
        );

        mbrFadeAnimatior.SetOnEndTween(CbFadeEnd);
    }

    // ローディングの進捗を更新
    private void UpdateLoadingProgress()
    {
        // Each call counts one step: the first call reports 1 of 2, and the second reports 2 of 2
        // and ends loading.
        mbrLoadedSpriteCount++;

        HpLoadingManager.SetProgress(mbrLoadedSpriteCount, c_sPROGRESS_MAX);

        if (c_sPROGRESS_MAX <= mbrLoadedSpriteCount)
        {
            HpLoadingManager.EndLoading();
        }
    }

    // Response情報のセット
    public void SetResponseData(HpSongSet pSongSet, OrDef.eDIFFICULTY eCurrentDifficulty, HpResponseSaikoLiveGuests pGuests, System.Action cbFinished = null)
    {
        mbrSongSet = pSongSet;
        mbrCurrentDifficulty = eCurrentDifficulty;

        // Friend entries are tagged FRIEND and supporters GUEST; the tag drives both the default
        // sort and the row badge.
        Dictionary<HpDef.eSAIKO_LIVE_GUEST_CLASS, List<HpResponseFriendInfo>> friendsAndGuests = new Dictionary<HpDef.eSAIKO_LIVE_GUEST_CLASS, List<HpResponseFriendInfo>>()
          {
              { HpDef.eSAIKO_LIVE_GUEST_CLASS.FRIEND, pGuests.friends },
              { HpDef.eSAIKO_LIVE_GUEST_CLASS.GUEST, pGuests.supporters }
          };

        // The list is rebuilt from scratch, so calling this again replaces the entries instead of
        // adding to them.
        mbrFriendSetList.Clear();

        foreach (KeyValuePair<HpDef.eSAIKO_LIVE_GUEST_CLASS, List<HpResponseFriendInfo>> pair in friendsAndGuests)
        {
            List<HpResponseFriendInfo> friends = pair.Value;

            for (int i = 0; i < friends.Count; i++)
            {

                HpFriendDataSet friendSet = new HpFriendDataSet(friends[i], pair.Key);

                mbrFriendSetList.Add(friendSet);
            }
        }

        // With -1, SortDefault puts the lowest class value first, then the highest condition
        // value, then the highest total stats.
        int sOrder = -1;    // 1:デフォルト -1:逆順
        mbrFriendSetList.Sort((a,b) => SortDefault(a, b, sOrder));

        // A single group holds every entry; the list is recreated and scrolled to the top, where a
        // normalized position of 1 is the top edge.
        scrollList.itemNumPerGroup = mbrFriendSetList.Count;
        scrollList.Create(0);
        scrollList.theScrollRect.verticalNormalizedPosition = 1f;

        if (cbFinished != null)
        {
            cbFinished();
        }
    }

    private void CheckInitObjects()
    {
    }

    /// <summary>
    /// Class is compared with b and a swapped, which reverses its direction relative to the other
    /// keys. With sOrder -1, a class value of 0 for a and 1 for b gives -1 * (1 - 0) = -1, so the
    /// lower class comes first, while condition and total put the highest first. Each later key
    /// only decides ties.
    /// </summary>
    private int SortDefault(HpFriendDataSet a, HpFriendDataSet b, int sOrder)
    {
        int diff;

        // 1. kind -> 2.コンディション -> 3.総合力
        diff = SortByClass(b.eClass, a.eClass, sOrder);
        if (diff != 0)
        {
            return diff;
        }

        diff = SortByCondition(a, b, sOrder);
        if (diff != 0)
        {
            return diff;
        }

        return SortByTotalParam(a, b, sOrder);
    }

    private int SortByClass(HpDef.eSAIKO_LIVE_GUEST_CLASS a, HpDef.eSAIKO_LIVE_GUEST_CLASS b, int sOrder)
    {
        // Each comparer subtracts the two keys and multiplies by sOrder, so 1 sorts ascending and
        // -1 descending; a result of zero means the keys tie.
        return sOrder * ((int)a - (int)b);
    }

    private int SortByCondition(HpFriendDataSet a, HpFriendDataSet b, int sOrder)
    {
        return sOrder * ((int)a.eCondition - (int)b.eCondition);
    }

    private int SortByTotalParam(HpFriendDataSet a, HpFriendDataSet b, int sOrder)
    {
        // Total is vocal plus dance plus visual at the user card's level, and entries without
        // master data count as 0. For totals of 300 and 250 with sOrder -1 the result is -50,
        // which puts the 300 entry first.
        int aVal = a.GetVocal() + a.GetDance() + a.GetVisual();

        int bVal = b.GetVocal() + b.GetDance() + b.GetVisual();

        return sOrder * (aVal - bVal);
    }

    private int SortByRarity(HpFriendDataSet a, HpFriendDataSet b, int sOrder)
    {
        return sOrder * (a.pMaster.rarity - b.pMaster.rarity);
    }

    private int SortByFanCount(HpFriendDataSet a, HpFriendDataSet b, int sOrder)
    {
        int aValue = a.pFriendInfo.centerCharacter.fansCount;

        int bValue = b.pFriendInfo.centerCharacter.fansCount;

        return sOrder * (aValue - bValue);
    }

    private void CbFadeEnd()
    {
        // After another 3 second pause the endpoints are swapped and the opposite fade starts, so
        // the fade changes direction each time this runs.
        HpWait.WaitSeconds(c_fFADE_INTERVAL,
            () =>
            {
                float from = mbrFadeFrom;
                mbrFadeFrom = mbrFadeTo;
                mbrFadeTo = from;
                mbrFadeAnimatior.Animate(
                        mbrFadeFrom,
                        mbrFadeTo,
                        c_fFACE_DURATION,
                        HpAnimPlayer.eEASETYPE.EASE_OUT,
                        4
                    );
            }
            );
    }

    // リストアイテムのセットアップ
    public void SetListItem(int sScrollItemIndex, HpScreenFriendSelectScrollItem pItem)
    {
        // Negative indices are ignored; any other index must be below the list's count, since it
        // indexes mbrFriendSetList directly.
        if (sScrollItemIndex < 0)
        {
            return;
        }

        HpFriendDataSet pFriendSet = mbrFriendSetList[sScrollItemIndex];

        pItem.SetFriendSet(pFriendSet);
    }

    // ソートダイアログを開く
    public void CbOpenSortDialog()
    {
        HpUIManager.ReqDialog(
                HpDef.eDIALOGPATHTYPE.FRIEND_SELECT_SORT
                );

        // The dialog is reached through its static instance right after the request; if there is
        // none yet, no decide handler is set.
        if (HpDialogFriendSelectSort.I == null)
        {
            return;
        }
        // 決定押下時にスクロールリストの再構築メソッドをセットする
        HpDialogFriendSelectSort.I.SetOnDecideClicked(() =>
       {
           // On decide, the list is sorted again with the cached settings, and the scroll list is
           // rebuilt and returned to the top.
           SortingScrollList();
           scrollList.itemNumPerGroup = mbrFriendSetList.Count;

           scrollList.Create(0);

           scrollList.theScrollRect.verticalNormalizedPosition = 1f;
       });
    }

    // フレンド選択のコールバック
    public void CbFriendSelect(HpFriendDataSet pFriendSet)
    {
        // セレクト画面の入力パラメータをセットする
        HpScreenSaikoLiveDeckSelect.SetInputParam(mbrSongSet, mbrCurrentDifficulty, pFriendSet);

        // セレクト画面へ

        switchListItem.SwitchScreen(-1);
    }

    // ソート処理
    public void SortingScrollList()
    {
        // A cached order of 0 sorts ascending, and any other value sorts descending.
        int sOrder = (HpParamCache.s_FRIEND_SELECT_ORDER == 0) ? 1 : -1;

        eSORT eSortType = (eSORT)HpParamCache.s_FRIEND_SELECT_SORT;


        // IDLE_ID has no case, so choosing it leaves the current order as it is. List.Sort is not
        // stable, so entries with equal keys can change places.
        switch (eSortType)
        {
            case eSORT.TOTAL:
                mbrFriendSetList.Sort((a, b) => SortByTotalParam(a, b, sOrder));
                break;
            case eSORT.RARITY:
                mbrFriendSetList.Sort((a, b) => SortByRarity(a, b, sOrder));
                break;
            case eSORT.CONDITION:
                mbrFriendSetList.Sort((a, b) => SortByCondition(a, b, sOrder));
                break;
            case eSORT.FAN:
                mbrFriendSetList.Sort((a, b) => SortByFanCount(a, b, sOrder));
                break;
        }
    }

    /// <summary>
    /// Scroll rows poll these each frame to crossfade their two canvas groups.
    /// </summary>
    public bool IsFadeEnd()
    {
        return mbrFadeAnimatior.IsEnd();
    }
    public float GetFadeValue()
    {
        return mbrFadeAnimatior.GetResultFloat();
    }
}

//フレンドスクロールリストデータ保持
public class HpFriendDataSet
{
    /// <summary>
    /// Stays NONE when the card is missing from master data; otherwise it comes from the cached
    /// live condition for the card's character.
    /// </summary>
    public HpDef.eSAIKO_LIVE_CONDITION eCondition = HpDef.eSAIKO_LIVE_CONDITION.NONE;
    public HpDef.eSAIKO_LIVE_GUEST_CLASS eClass = HpDef.eSAIKO_LIVE_GUEST_CLASS.GUEST;

    public HpMasterCard pMaster;
    public HpUserCard pUserCard;
    public HpUserCharacter pUserCharacter;
    public HpResponseFriendInfo pFriendInfo;

    public int sIndex;  // ソート用インデックス

    public HpFriendDataSet(HpResponseFriendInfo pResponseFriendInfo, HpDef.eSAIKO_LIVE_GUEST_CLASS eClass)
    {
        pFriendInfo = pResponseFriendInfo;

        this.eClass = eClass;

        HpResponseCard responseCard = pFriendInfo.centerCard;

        pUserCard = new HpUserCard(responseCard);

        HpResponseCharacter responseCharacter = pFriendInfo.centerCharacter;

        pUserCharacter = new HpUserCharacter(responseCharacter);

        Dictionary<int, HpMasterCard> data = HpMasterManager.GetMasterDataCard();

        // Without a master entry, pMaster stays null and the stat getters below return 0.
        if (!data.ContainsKey(responseCard.cardId))
        {
            return;
        }

        pMaster = data[responseCard.cardId];

        eCondition = HpAPICacheData.GetSaikoLiveCache().GetConditionByCharaID(pMaster.characterId);
    }

    public int GetVocal()
    {
        return pMaster == null ? 0 : pMaster.GetVocal(pUserCard.level);
    }

    public int GetDance()
    {
        return pMaster == null ? 0 : pMaster.GetDance(pUserCard.level);
    }

    public int GetVisual()
    {
        return pMaster == null ? 0 : pMaster.GetVisual(pUserCard.level);
    }

    public bool IsFriend()
    {
        return eClass == HpDef.eSAIKO_LIVE_GUEST_CLASS.FRIEND;
    }
}
