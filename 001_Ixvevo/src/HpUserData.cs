/*
 * Keeps one process-wide instance that owns every user data table, keyed by table kind, and
 * exposes static accessors that cast a table to its concrete type. Init must run before any other
 * static member, since all of them go through I. The Find and Get helpers search the loaded lists
 * and return the first match. Most return null when nothing matches, while the card lookup returns
 * an empty card instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HpUserData
{
    /// <summary>
    /// Set by Init; until then every static accessor here throws a NullReferenceException.
    /// </summary>
    public static HpUserData I = null;

    public uint userId;

    /// <summary>
    /// Six tables, created together with the instance. The static methods here read entries and
    /// refresh their contents but never replace them.
    /// </summary>
    public Dictionary<HpDef.eUSERTABLE, HpUserTableBase> mbrUserTables =
        new Dictionary<HpDef.eUSERTABLE, HpUserTableBase>
        {
            {HpDef.eUSERTABLE.COMMON, new HpUserDataCommon()},
            {HpDef.eUSERTABLE.CARD, new HpUserCards()},
            {HpDef.eUSERTABLE.DECK, new HpUserDecks()},
            {HpDef.eUSERTABLE.ITEM, new HpUserItems()},
            {HpDef.eUSERTABLE.CHARACTER, new HpUserCharacters()},
            {HpDef.eUSERTABLE.KIZUNA, new HpUserKizunas()},
        };

    public static void Init(uint sUserId)
    {
        // Later calls are ignored, including their sUserId, so the first id is the one kept.
        if (I == null)
        {
            I = new HpUserData();
            I.userId = sUserId;
        }
        else
        {
            // NOP
        }
    }

    public static HpUserTableBase GetUserTable(HpDef.eUSERTABLE eUserTable)
    {
        // Throws KeyNotFoundException for a kind that has no entry in mbrUserTables.
        return I.mbrUserTables[eUserTable];
    }

    public static void RequestAPI(HpDef.eUSERTABLE eUserTable, Action pCbOnEnd = null)
    {
        I.mbrUserTables[eUserTable].RequestAPI(pCbOnEnd);
    }

    public static void AddApiCacheToCluster(HpDef.eUSERTABLE eUserTable, HpAPICacheCluster pCluster,
        Action pCbOnEnd = null)
    {
        I.mbrUserTables[eUserTable].AddApiCacheToCluster(pCluster, pCbOnEnd);
    }

    /* UserDataCommon */
    public static HpUserDataCommon GetUserDataCommon()
    {
        return (HpUserDataCommon) GetUserTable(HpDef.eUSERTABLE.COMMON);
    }

    /* UserCards */
    public static HpUserCards GetUserCards()
    {
        return (HpUserCards) GetUserTable(HpDef.eUSERTABLE.CARD);
    }

    public static HpUserCard FindUserCardByID(ulong sUserCardID)
    {
        var userCards = GetUserCards();
        var searchedUserCard = userCards.cards.FirstOrDefault(pUserCard => pUserCard.id == sUserCardID);
        if (searchedUserCard == null)
        {
            // A missing id yields a fresh HpUserCard rather than null, so deck code that resolves
            // stored ids always gets an object back.
            return new HpUserCard();
        }

        return searchedUserCard;
    }

    /* UserDecks */
    public static HpUserDecks GetUserDecks()
    {
        return (HpUserDecks) GetUserTable(HpDef.eUSERTABLE.DECK);
    }

    public static HpUserDeck FindUserDeckByID(ulong sUserDeckID)
    {
        var userDecks = GetUserDecks();

        // Searches main quest, SaikoLive, marathon and my-desk decks in that order. The first deck
        // with the id wins, and the result is null if none has it.
        var decksAll = new List<HpUserDeck>();
        decksAll.AddRange(userDecks.mainQuestDecks);
        decksAll.AddRange(userDecks.saikoLiveDecks);
        decksAll.AddRange(userDecks.marathonDecks);
        decksAll.AddRange(userDecks.myDeskDecks);

        return decksAll.Where(pUserDeck => pUserDeck.id == sUserDeckID).FirstOrDefault();
    }

    // - マイデスクデッキ情報取得
    public static ulong GetMyDeskDeckID()
    {
        return GetMyDeskDeck().id;
    }

    public static HpUserDeck GetMyDeskDeck()
    {
        var userDecks = GetUserDecks();
        // Requires at least one my-desk deck to be loaded; an empty list throws
        // ArgumentOutOfRangeException.
        return userDecks.myDeskDecks[0];
    }

    /* UserCharacters */
    public static HpUserCharacters GetUserCharacters()
    {
        return (HpUserCharacters) GetUserTable(HpDef.eUSERTABLE.CHARACTER);
    }

    public static HpUserCharacter GetUserCharacter(int sMasterCharacterId)
    {
        var userChars = GetUserCharacters();
        return userChars.characters.Where(pCharacter => pCharacter.characterId == sMasterCharacterId).FirstOrDefault();
    }

    /* UserItems */
    public static HpUserItems GetUserItems()
    {
        return (HpUserItems) GetUserTable(HpDef.eUSERTABLE.ITEM);
    }

    public static HpUserItem FindUserItemByID(int sItemId)
    {
        var userItems = GetUserItems();
        return userItems.items.FirstOrDefault(pUserItem => pUserItem.itemId == sItemId);
    }

    /* UserKizunas */
    public static HpUserKizunas GetUserKizunas()
    {
        return (HpUserKizunas) GetUserTable(HpDef.eUSERTABLE.KIZUNA);
    }

    public static HpUserKizuna FindUserKizunaByIDs(int sCharacterId1, int sCharacterId2)
    {
        var userKizunas = GetUserKizunas();
        // Matches the pair in either order: ids (3, 7) find a kizuna whose characters are 7 and 3.
        return userKizunas.kizunas.FirstOrDefault((pUserKizuna) =>
        {
            var curCharacterID1 = (int) pUserKizuna.GetMstChara1().keyId;
            var curCharacterID2 = (int) pUserKizuna.GetMstChara2().keyId;
            return (curCharacterID1 == sCharacterId1 && curCharacterID2 == sCharacterId2) ||
                   (curCharacterID1 == sCharacterId2 && curCharacterID2 == sCharacterId1);
        });
    }
}
