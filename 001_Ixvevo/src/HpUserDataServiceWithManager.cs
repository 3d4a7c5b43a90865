/*
 * Forwards user-data queries to the static HpUserData, and the user ID to HpDef, with no caching
 * or checks of its own. Tables, cards, decks, characters, items and kizunas are whatever the
 * static store returns at the moment of the call.
 */
using System;

public class HpUserDataServiceWithManager : HpUserDataService
{    
	public uint GetUserId()
	{
		// The ID comes from HpDef, not from HpUserData like the other members.
		return HpDef.GetUserID();
	}

	public HpUserTableBase GetUserTable(HpDef.eUSERTABLE eUserTable)
	{
		return HpUserData.GetUserTable(eUserTable);
	}

	public void RequestAPI(HpDef.eUSERTABLE eUserTable, Action pCbOnEnd = null)
	{
		HpUserData.RequestAPI(eUserTable, pCbOnEnd);
	}

	/// <summary>
	/// pCluster has the same type that ReqAPIParallel in HpApiServiceWithManager accepts; pCbOnEnd
	/// is forwarded unchanged.
	/// </summary>
	public void AddApiCacheToCluster(HpDef.eUSERTABLE eUserTable, HpAPICacheCluster pCluster, Action pCbOnEnd = null)
	{
		HpUserData.AddApiCacheToCluster(eUserTable, pCluster, pCbOnEnd);
	}

	public HpUserDataCommon GetUserDataCommon()
	{
		return HpUserData.GetUserDataCommon();
	}

	public HpUserCards GetUserCards()
	{
		return HpUserData.GetUserCards();
	}

	public HpUserCard FindUserCardByID(ulong sUserCardID)
	{
		return HpUserData.FindUserCardByID(sUserCardID);
	}

	public HpUserDecks GetUserDecks()
	{
		return HpUserData.GetUserDecks();
	}

	public HpUserDeck FindUserDeckByID(ulong sUserDeckID)
	{
		return HpUserData.FindUserDeckByID(sUserDeckID);
	}

	public ulong GetMyDeskDeckID()
	{
		return HpUserData.GetMyDeskDeckID();
	}

	public HpUserDeck GetMyDeskDeck()
	{
		return HpUserData.GetMyDeskDeck();
	}

	public HpUserCharacters GetUserCharacters()
	{
		return HpUserData.GetUserCharacters();
	}

	public HpUserCharacter GetUserCharacter(int sMasterCharacterId)
	{
		return HpUserData.GetUserCharacter(sMasterCharacterId);
	}

	public HpUserItems GetUserItems()
	{
		return HpUserData.GetUserItems();
	}
	public HpUserItem FindUserItemByID(int sItemId)
	{
		return HpUserData.FindUserItemByID(sItemId);
	}

	public HpUserKizunas GetUserKizunas()
	{
		return HpUserData.GetUserKizunas();
	}

	public HpUserKizuna FindUserKizunaByIDs(int sCharacterId1, int sCharacterId2)
	{
		return HpUserData.FindUserKizunaByIDs(sCharacterId1, sCharacterId2);
	}

}
