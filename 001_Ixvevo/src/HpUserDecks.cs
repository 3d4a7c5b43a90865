/*
 * Keeps the player's decks in four lists by kind: main quest, SaikoLive, marathon and my desk.
 * Parse clears all four and rebuilds them from one deck response, wrapping each entry in an
 * HpUserDeck. RequestAPI fetches that response directly, while AddApiCacheToCluster registers the
 * same handler with a cache cluster. FindUserDeckById then looks through the lists by id.
 */
using System;
using System.Collections.Generic;

public class HpUserDecks : HpUserTableBase
{
    /// <summary>
    /// Filled from the response's decks list.
    /// </summary>
    public List<HpUserDeck> mainQuestDecks = new List<HpUserDeck>();

    public List<HpUserDeck> saikoLiveDecks = new List<HpUserDeck>();

    public List<HpUserDeck> marathonDecks = new List<HpUserDeck>();

    public List<HpUserDeck> myDeskDecks = new List<HpUserDeck>();

    public HpUserDecks()
    {
        eUserTable = HpDef.eUSERTABLE.DECK;
    }

    public void Parse(HpResponseDecks pResponseDecks)
    {
        // Clearing here makes Parse replace the lists rather than append to them, unlike the
        // character and item tables.
        mainQuestDecks.Clear();
        saikoLiveDecks.Clear();
        marathonDecks.Clear();
        myDeskDecks.Clear();

        for (int i = 0; i < pResponseDecks.decks.Count; i++)
        {
            var pDecksTmp = pResponseDecks.decks[i];
            mainQuestDecks.Add(new HpUserDeck(pDecksTmp));
        }

        for (int i = 0; i < pResponseDecks.saikoLiveDecks.Count; i++)
        {
            var pDecksTmp = pResponseDecks.saikoLiveDecks[i];
            saikoLiveDecks.Add(new HpUserDeck(pDecksTmp));
        }

        for (int i = 0; i < pResponseDecks.marathonDecks.Count; i++)
        {
            var pDecksTmp = pResponseDecks.marathonDecks[i];
            marathonDecks.Add(new HpUserDeck(pDecksTmp));
        }

        for (int i = 0; i < pResponseDecks.myDeskDecks.Count; i++)
        {
            var pDecksTmp = pResponseDecks.myDeskDecks[i];
            myDeskDecks.Add(new HpUserDeck(pDecksTmp));
        }
    }

    public override void RequestAPI(Action pCbOnEnd)
    {
        var param = new HpRequestDecks();
        param.user_id = HpDef.GetUserIDFromPersistent();

        HpAPIManager.ReqAPI<HpResponseDecks>(HpAPIDef.eAPITYPE.DECK_GET,
            delegate(HpResponseDecks pResponse)
            {
                // Parse clears all four lists itself, including myDeskDecks, after these three
                // clears.
                mainQuestDecks.Clear();
                saikoLiveDecks.Clear();
                marathonDecks.Clear();
                Parse(pResponse);
                if (null != pCbOnEnd)
                {
                    pCbOnEnd();
                }
            }, param);
    }

    public override void AddApiCacheToCluster(HpAPICacheCluster pCluster, Action pCbOnEnd)
    {
        var param = new HpRequestDecks();
        param.user_id = HpDef.GetUserIDFromPersistent();

        // Same handler as RequestAPI, registered with pCluster instead of sent here.
        pCluster.AddCache<HpResponseDecks>(HpAPIDef.eAPITYPE.DECK_GET,
            delegate(HpResponseDecks pResponse)
            {
                mainQuestDecks.Clear();
                saikoLiveDecks.Clear();
                marathonDecks.Clear();
                Parse(pResponse);
                if (null != pCbOnEnd)
                {
                    pCbOnEnd();
                }
            }, param);
    }

    public HpUserDeck FindUserDeckById(ulong sDeckId)
    {
        // - メインデッキは大量にあるので最初にチェック。
        for(int i=0; i < this.mainQuestDecks.Count; i++) {
            if(sDeckId == this.mainQuestDecks[i].id) {
                return this.mainQuestDecks[i];
            }
        }
        
        // - マラソンデッキチェック
        for(int i=0; i < this.marathonDecks.Count; i++) {
            if(sDeckId == this.marathonDecks[i].id) {
                return this.marathonDecks[i];
            }
        }

        // - SaikoLiveデッキチェック
        for(int i=0; i < this.saikoLiveDecks.Count; i++) {
            if(sDeckId == this.saikoLiveDecks[i].id) {
                return this.saikoLiveDecks[i];
            }
        }
        
        // - マイデスクデッキ
        for(int i=0; i < this.myDeskDecks.Count; i++) {
            if(sDeckId == this.myDeskDecks[i].id) {
                return this.myDeskDecks[i];
            }
        }

        // Null when no list has the id. The search order differs from HpUserData.FindUserDeckByID,
        // which checks SaikoLive before marathon; this matters only if one id appears in two
        // lists.
        return null;
    }
}
