/*
 * Static helpers for the tutorial quest. The Find methods look up the tutorial deck, the area
 * whose chapter ID matches a fixed constant, and the quest in that area, returning null, 0 or -1
 * when a lookup fails. FindMasterQuest calls FindAreaId, which in turn calls FindMasterMainArea.
 * The state checks compare the tutorial state from HpTutorialManager.I against fixed state lists
 * to decide whether a local quest cache is needed. DeleteLocalWorkCacheIfNecessary drops that
 * cache once the state is MYPAGE.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

/// <summary>
/// チュートリアルの定数等が記述されている.
/// </summary>
public class HpTutorialDef
{
    /// <summary>
    /// クエストの大章ID.
    /// </summary>
    private const int c_sChapterIdForQuest = 9999;

    /// <summary>
    /// レッスンから取らに戻るため、チュートリアル進行サーバー状態値改竄先状態.
    /// </summary>
    private const HpTutorialManager.eTUTORIAL c_eReturnPointState = HpTutorialManager.eTUTORIAL.LIVE_PRACTICE;
    /// <summary>
    /// These are the states that IsQuestInProgressByServer counts as a quest in progress on the
    /// server.
    /// </summary>
    private static readonly HpTutorialManager.eTUTORIAL[] c_pStatesInQuestOnServer =
    {
        HpTutorialManager.eTUTORIAL.PRODUCE_TOP,
        HpTutorialManager.eTUTORIAL.IN_PRODUCE,
        HpTutorialManager.eTUTORIAL.LIVE_PRACTICE,
        HpTutorialManager.eTUTORIAL.LIVE_START,
    };

    /// <summary>
    /// These in-quest states still need no local cache; NeedsLocalQuestCache returns false for
    /// them.
    /// </summary>
    private static readonly HpTutorialManager.eTUTORIAL[] c_pStatesNotRequiredLocalCacheInQuest =
    {
        HpTutorialManager.eTUTORIAL.PRODUCE_TOP,
    };



    /// <summary>
    /// 指定されたメッセージを表示して、問題を通知する.
    /// 
    /// 致命的なものではない為、止まることはない.
    /// </summary>
    /// <param name="pMessage">メッセージ.</param>
    [Conditional("DEBUG")]
    static void Fail(object pMessage)
    {
    }



    /// <summary>
    /// チュートリアルを最初からやり直す.
    /// </summary>
    public static void Restart()
    {
        // This only requests the MY_PAGE screen; the tutorial state is not changed here.
        HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.MY_PAGE, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
    }







    /// <summary>
    /// チュートリアル使用デッキを探す.
    /// 
    /// 見つからなかった場合、null を返却する.
    /// </summary>
    public static HpUserDeck FindUserDeck()
    {
        HpUserDecks pUserDecks= HpUserData.GetUserDecks();
        if (pUserDecks == null)
        {
            //NG.
            return null;
        }

        List<HpUserDeck> pUserDecks_Main= pUserDecks.mainQuestDecks;
        if (HpDef.IsNullOrEmpty(pUserDecks_Main))
        {
            //NG.
            return null;
        }

        // The first main quest deck is taken as the tutorial deck; with main decks A and B, for
        // example, A is returned.
        HpUserDeck pUserDeck= pUserDecks_Main[0];

        //OK.
        return pUserDeck;
    }

    /// <summary>
    /// チュートリアル使用デッキIDを探す.
    /// 
    /// 見つからなかった場合、0（無効）を返却する.
    /// </summary>
    public static ulong FindUserDeckId()
    {
        // Callers get 0 both when no decks exist and when the main quest deck list is empty.
        HpUserDeck pUserDeck= FindUserDeck();
        if(pUserDeck == null)
        {
            //OK.
            return 0;
        }

        ulong ulEntryId= pUserDeck.id;

        //OK.
        return ulEntryId;
    }



    /// <summary>
    /// チュートリアル用のクエスト章マスターデータを探す.
    /// 
    /// 見つからなかった場合、null を返却する.
    /// </summary>
    public static HpMasterMainArea FindMasterMainArea()
    {
        IEnumerable<HpMasterMainArea> pMstAreas= HpMasterManager.GetMasterData<HpMasterMainArea>().Values;
        if (pMstAreas == null)
        {
            Fail("MasterMainArea. [Empty]");

            //NG.
            return null;
        }

        // Where is deferred, so IsOnlyOne and First each enumerate the filtered master data again.
        // An area is returned only when HpDef.IsOnlyOne accepts the filtered sequence; otherwise
        // the result is null.
        pMstAreas = pMstAreas.Where(pMstArea => pMstArea.chapterId == c_sChapterIdForQuest);
        if (!HpDef.IsOnlyOne(pMstAreas))
        {
            Fail("MasterMainArea. [Duplicate]");

            //NG.
            return null;
        }

        HpMasterMainArea pMstArea = pMstAreas.First();

        //OK.
        return pMstArea;
    }
    
    /// <summary>
    /// チュートリアル用のクエスト章IDを探す.
    /// 
    /// 見つからなかった場合、-1 を返却する.
    /// </summary>
    public static int FindAreaId()
    {
        HpMasterMainArea pMstArea= FindMasterMainArea();
        if(pMstArea == null)
        {
            //OK.
            return -1;
        }
        
        int sAreaId= (int)pMstArea.keyId;

        //OK.
        return sAreaId;
    }

    /// <summary>
    /// チュートリアル用のクエスト節マスターデータを探す.
    /// 
    /// 見つからなかった場合、null を返却する.
    /// </summary>
    public static HpMasterMainQuest FindMasterQuest()
    {
        IEnumerable<HpMasterMainQuest> pMstQuests= HpMasterManager.GetMasterData<HpMasterMainQuest>().Values;
        if(pMstQuests == null)
        {
            Fail("MasterMainQuest. [Empty]");

            //NG.
            return null;
        }

        // The quest search needs the area first; any negative area ID, including -1 from a failed
        // area lookup, ends the search with null.
        int sAreaId= FindAreaId();
        if(sAreaId < 0)
        {
            // 章が見つからない場合は、クエスト節も見つからない.

            Fail("MasterMainQuest. [NoAreaId]");

            //NG.
            return null;
        }
        
        // This filters quests by the tutorial area ID and, as with the areas, returns a quest only
        // when IsOnlyOne accepts the result.
        pMstQuests = pMstQuests.Where(pMstQuest => pMstQuest.areaId == sAreaId);
        if(!HpDef.IsOnlyOne(pMstQuests))
        {
            Fail("MasterMainQuest. [Duplicate]");

            //NG.
            return null;
        }


        HpMasterMainQuest pMstQuest = pMstQuests.First();

        //OK.
        return pMstQuest;
    }

    /// <summary>
    /// チュートリアル用のクエスト節IDを探す.
    /// 
    /// 見つからなかった場合、-1 を返却する.
    /// </summary>
    public static int FindQuestId()
    {
        HpMasterMainQuest pMstQuest= FindMasterQuest();
        if(pMstQuest == null)
        {
            //OK.
            return -1;
        }

        int sQuestId= (int)pMstQuest.keyId;

        //OK.
        return sQuestId;
    }



    /// <summary>
    /// サーバでクエスト進行中か.
    /// 「進行中」と判定する状態はc_pStatesInQuestOnServerを参照のこと.
    /// </summary>
    /// <returns>サーバでクエスト進行中ならtrue</returns>
    public static bool IsQuestInProgressByServer()
    {
        if(!HpTutorialManager.IsInTutorial())
        {
            return false;
        }

        // This check comes after IsInTutorial so that GetTutorialState is never called on a
        // missing manager.
        if (HpTutorialManager.I == null)
        {
            return false;
        }
        
        // For example, LIVE_START gives true and MYPAGE gives false.
        return c_pStatesInQuestOnServer.Contains(HpTutorialManager.I.GetTutorialState());
    }
    
    /// <summary>
    /// チュートリアルクエスト外でもキャッシュを必要とするか.
    /// 
    /// <list>
    /// <item>
    /// チュートリアル中かつ
    /// </item>
    /// <item>
    /// サーバでクエスト進行中かつ
    /// </item>
    /// <item>
    /// 「PRODUCE_TOP」では「.4.ダイアログ表示待ち」フリーズ回避のためのキャッシュが必要
    /// </item>
    /// </list>
    /// </summary>
    /// <returns>キャッシュを必要とするならtrue</returns>
    public static bool NeedsLocalQuestCache()
    {
        // Traced cases: PRODUCE_TOP passes the server check but is on the exempt list, so it gives
        // false. IN_PRODUCE, LIVE_PRACTICE and LIVE_START give true, and any state outside the
        // server list gives false here.
        if(!IsQuestInProgressByServer())
        {
            return false;
        }

        if(!HpTutorialManager.IsInTutorial())
        {
            return false;
        }

        if(HpTutorialManager.I == null)
        {
            return false;
        }

        HpTutorialManager.eTUTORIAL screenType = HpTutorialManager.I.GetTutorialState();

        return !c_pStatesNotRequiredLocalCacheInQuest.Contains(screenType);
    }

    /// <summary>
    /// 必要に応じて、ローカルクエストキャッシュを破棄する
    /// 
    /// <list>
    /// <item>
    /// 「MYPAGE」突入時には、キャッシュは不要なため
    /// </item>
    /// </list>
    /// </summary>
    public static void DeleteLocalWorkCacheIfNecessary()
    {
        
        if(HpTutorialManager.I == null)
        {
            return;
        }
        // Only the local copy is deleted, through HpScreenWorkGroup.DeleteOnlyOnLocal; in any
        // other state the cache is left in place.
        if(HpTutorialManager.I.GetTutorialState() == HpTutorialManager.eTUTORIAL.MYPAGE)
        {
            HpScreenWorkGroup.DeleteOnlyOnLocal();
        }
    }
}
