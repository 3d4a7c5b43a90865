/*
 * Maps a live's id, stage, deck and optional extras to the ordered lists of asset bundle paths
 * needed to play it, in a 3D and a 2D form, plus per-position motion names. BuildEntries runs in
 * the constructor and caches, per live, the data, stage decoration and per-character extra paths
 * from master data. Each Resolve method looks the live up there first and returns null or an empty
 * result when it is absent. Paths are collected with a "Resources/" prefix and passed to the
 * download manager, which turns them into hashed file paths against the bundle base URL.
 */
#region Namespace		======================================
using System.Collections.Generic;
using System.Linq;
using U3D = UnityEngine;
#endregion					======================================

public class ZaldeTixAssetResolver
{
	/// <summary>
	/// Keyed by the live's keyId; holds only lives whose stage decoration row exists.
	/// </summary>
	private Dictionary<int, ZaldeTixAssetResolverEntry> mbrLiveAssetEntries;

	public ZaldeTixAssetResolver()
	{
		this.BuildEntries();
	}

	/// <summary>
	/// Builds paths in a fixed order: data, stage and stage decoration, then three per card (model,
	/// character extra, performance) in in-game order, then the kizuna asset if any, the outro, and
	/// the optional season asset if any. Returns null when the live, stage or optional id is
	/// unknown.
	/// </summary>
	public HpOmniLive3DAssetPathPack ResolveLiveAssets(int liveId, int stageId, ulong deckId, int kizunaId, int kizunaLv, int optionalId)
	{
		// An id of zero means the kizuna or optional part is absent.
		bool hasKizuna = kizunaId != 0;
		bool hasOptional = optionalId != 0;
		HpUserDeck hpUserDeck = HpUserData.FindUserDeckByID(deckId);
		List<string> assetPaths = new List<string>();
		ZaldeTixAssetResolverEntry zaldeTixAssetResolverEntry = null;
		if (!this.mbrLiveAssetEntries.TryGetValue(liveId, out zaldeTixAssetResolverEntry))
		{
			return null;
		}
		assetPaths.Add("Resources/" + zaldeTixAssetResolverEntry.GetDataAssetPath());
		Dictionary<int, HpMasterLiveStage> liveStages = HpServiceLocator.GetOrCreateInstance().pMasterDataService.GetMasterData<HpMasterLiveStage>();
		HpMasterLiveStage hpMasterLiveStage = null;
		if (!liveStages.TryGetValue(stageId, out hpMasterLiveStage))
		{
			return null;
		}
		assetPaths.Add("Resources/" + hpMasterLiveStage.assetPath);
		assetPaths.Add("Resources/" + zaldeTixAssetResolverEntry.GetStageDecorationAssetPath());
		int[] deckIndexConvertArrayOutgameToIngame = HpDef.GetDeckIndexConvertArrayOutgameToIngame(liveId);
		string outroAssetPath = null;
		HpUserCard[] cards = hpUserDeck.GetCards();
		HpUserCard[] sortedCards = new HpUserCard[cards.Length];
		int cardCount = cards.Length;
		// In-game position of the card at out-game slot 2; that card's costume supplies the outro
		// asset.
		int outroIndex = deckIndexConvertArrayOutgameToIngame[2];
		for (int i = 0; i < cards.Length; i++)
		{
			// Reorders the deck: with a conversion array {2,0,1}, cards[0] lands at sortedCards[2]
			// and cards[1] at sortedCards[0].
			sortedCards[deckIndexConvertArrayOutgameToIngame[i]] = cards[i];
		}
		for (int j = 0; j < cardCount; j++)
		{
			HpUserCard hpUserCard = sortedCards[j];
			HpUserCharacter userCharacter = hpUserCard.GetUserCharacter();
			HpMasterCardLiveCostume masterCardLiveCostume = hpUserCard.currentLiveCostume.GetMasterCardLiveCostume();
			assetPaths.Add("Resources/" + masterCardLiveCostume.modelAssetPath);
			assetPaths.Add("Resources/" + zaldeTixAssetResolverEntry.GetCharacterExAssetPath(userCharacter.characterId));
			assetPaths.Add("Resources/" + masterCardLiveCostume.performanceAssetPath);
			if (j == outroIndex)
			{
				outroAssetPath = masterCardLiveCostume.outroAssetPath;
			}
		}
		if (hasKizuna)
		{
			// The first friendship level row whose level equals kizunaLv supplies the asset.
			HpMasterLiveCharacterFriendshipLevel hpMasterLiveCharacterFriendshipLevel = HpServiceLocator.GetOrCreateInstance().pMasterDataService.GetMasterData<HpMasterLiveCharacterFriendshipLevel>().Values.FirstOrDefault((HpMasterLiveCharacterFriendshipLevel friendship)=>friendship.level == kizunaLv);
			assetPaths.Add("Resources/" + hpMasterLiveCharacterFriendshipLevel.assetPath);
		}
		assetPaths.Add("Resources/" + outroAssetPath);
		if (hasOptional)
		{
			HpMasterSaikoLiveSeasonAsset hpMasterSaikoLiveSeasonAsset = null;
			Dictionary<int, HpMasterSaikoLiveSeasonAsset> seasonAssets = HpServiceLocator.GetOrCreateInstance().pMasterDataService.GetMasterData<HpMasterSaikoLiveSeasonAsset>();
			if (!seasonAssets.TryGetValue(optionalId, out hpMasterSaikoLiveSeasonAsset))
			{
				return null;
			}
			assetPaths.Add("Resources/" + hpMasterSaikoLiveSeasonAsset.assetPath);
		}
		HpOmniLive3DAssetPathPack hpOmniLive3DAssetPathPack = new HpOmniLive3DAssetPathPack();
		hpOmniLive3DAssetPathPack.baseUrl = HpAssetDownloadManager.GetBaseURL<HpAssetBundleMetaData>();
		// The hashed list follows the order in which assetPaths was built.
		hpOmniLive3DAssetPathPack.assets = HpAssetDownloadManager.GenerateFilePathsWithHash<HpAssetBundleMetaData>(assetPaths);
		if (hasKizuna)
		{
			HpMasterLiveCharacterFriendship hpMasterLiveCharacterFriendship = HpServiceLocator.GetOrCreateInstance().pMasterDataService.GetMasterData<HpMasterLiveCharacterFriendship>()[kizunaId];
			hpOmniLive3DAssetPathPack.kizunaTextImageUrl = hpMasterLiveCharacterFriendship.textImagePath;
		}
		else
		{
			// Without kizuna no kizuna asset was added, so an empty string is inserted at index 18
			// and the entries after it shift up by one.
			hpOmniLive3DAssetPathPack.assets.Insert(18, string.Empty);
		}
		// Uses the sorted deck so that motion lookups match in-game positions.
		hpOmniLive3DAssetPathPack.formationAssetPaths = this.BuildManualInputData(liveId, sortedCards);
		return hpOmniLive3DAssetPathPack;
	}

	/// <summary>
	/// For each in-game position i, finds the motion row matching the live's song, the card's
	/// character and position i, then appends its dance and facial names, so both lists stay
	/// parallel with the deck.
	/// </summary>
	public OlManualInputData BuildManualInputData(int liveId, HpUserCard[] sortedDeck)
	{
		HpMasterLive hpMasterLive = HpMasterManager.GetMasterLives()[liveId];
		HpMasterSongCharacterMotion[] motions = HpMasterManager.GetMasterData<HpMasterSongCharacterMotion>().Values.ToArray<HpMasterSongCharacterMotion>();
		OlManualInputData olManualInputData = new OlManualInputData();
		for (int i = 0; i < sortedDeck.Length; i++)
		{
			HpUserCard hpUserCard = sortedDeck[i];
			HpMasterCard masterCard = hpUserCard.GetMasterCard();
			HpMasterSongCharacterMotion hpMasterSongCharacterMotion = motions.FirstOrDefault((HpMasterSongCharacterMotion motion)=>motion.songId == hpMasterLive.songId && motion.characterId == masterCard.characterId && motion.position == i);
			olManualInputData.pDanceMotionNames.Add(hpMasterSongCharacterMotion.danceMotionAssetName);
			olManualInputData.pFacialMotionNames.Add(hpMasterSongCharacterMotion.facialAssetName);
		}
		return olManualInputData;
	}

	/// <summary>
	/// Returns the 3D and 2D data asset paths, or an empty list for an unknown live.
	/// </summary>
	public List<string> ResolveDataAssets(int liveId)
	{
		List<string> assetPaths = new List<string>();
		ZaldeTixAssetResolverEntry zaldeTixAssetResolverEntry = null;
		if (this.mbrLiveAssetEntries.TryGetValue(liveId, out zaldeTixAssetResolverEntry))
		{
			assetPaths.Add("Resources/" + zaldeTixAssetResolverEntry.GetDataAssetPath());
			assetPaths.Add("Resources/" + zaldeTixAssetResolverEntry.GetDataAsset2DPath());
			return assetPaths;
		}
		return assetPaths;
	}

	/// <summary>
	/// Same as ResolveDataAssets, but for the stage decoration's 3D and 2D paths.
	/// </summary>
	public List<string> ResolveStageDecorationAssets(int liveId)
	{
		List<string> assetPaths = new List<string>();
		ZaldeTixAssetResolverEntry zaldeTixAssetResolverEntry = null;
		if (this.mbrLiveAssetEntries.TryGetValue(liveId, out zaldeTixAssetResolverEntry))
		{
			assetPaths.Add("Resources/" + zaldeTixAssetResolverEntry.GetStageDecorationAssetPath());
			assetPaths.Add("Resources/" + zaldeTixAssetResolverEntry.GetStageDecorationAsset2dPath());
			return assetPaths;
		}
		return assetPaths;
	}

	/// <summary>
	/// Every character extra asset of the live in master data, whatever the deck holds.
	/// </summary>
	public List<string> ResolveAllDataExAssets(int liveId)
	{
		return (from ex in HpServiceLocator.GetOrCreateInstance().pMasterDataService.GetMasterData<HpMasterLiveCharacterEx>().Values.Where((HpMasterLiveCharacterEx characterEx)=>characterEx.liveId == liveId)
		select "Resources/" + ex.assetPath).ToList<string>();
	}

	/// <summary>
	/// Unlike the 3D version, cards are taken in out-game deck order, and an unknown live yields an
	/// empty pack instead of null. Hashed paths are read back by position: 0 is data, 1 is stage,
	/// then one per card from index 2; for example, five cards occupy indices 2 to 6.
	/// </summary>
	public HpOmniLive2DAssetPathPack Resolve2DLiveAssets(int liveId, int stageId, ulong deckId)
	{
		HpOmniLive2DAssetPathPack hpOmniLive2DAssetPathPack = new HpOmniLive2DAssetPathPack();
		HpUserDeck hpUserDeck = HpUserData.FindUserDeckByID(deckId);
		List<string> assetPaths = new List<string>();
		ZaldeTixAssetResolverEntry zaldeTixAssetResolverEntry = null;
		if (!this.mbrLiveAssetEntries.TryGetValue(liveId, out zaldeTixAssetResolverEntry))
		{
			return hpOmniLive2DAssetPathPack;
		}
		assetPaths.Add("Resources/" + zaldeTixAssetResolverEntry.GetDataAsset2DPath());
		assetPaths.Add("Resources/" + zaldeTixAssetResolverEntry.GetStageDecorationAsset2dPath());
		int cardCount = hpUserDeck.GetCards().Length;
		for (int i = 0; i < cardCount; i++)
		{
			HpUserCard card = hpUserDeck.GetCard(i);
			HpMasterCardLiveCostume masterCardLiveCostume = card.currentLiveCostume.GetMasterCardLiveCostume();
			assetPaths.Add("Resources/" + masterCardLiveCostume.asset2dPath);
		}
		List<string> hashedPaths = HpAssetDownloadManager.GenerateFilePathsWithHash<HpAssetBundleMetaData>(assetPaths);
		hpOmniLive2DAssetPathPack.baseUrl = HpAssetDownloadManager.GetBaseURL<HpAssetBundleMetaData>();
		hpOmniLive2DAssetPathPack.dataAssetPath = hashedPaths[0];
		hpOmniLive2DAssetPathPack.stageAssetPath = hashedPaths[1];
		hpOmniLive2DAssetPathPack.characterAssetPath = new string[cardCount];
		for (int j = 0; j < cardCount; j++)
		{
			hpOmniLive2DAssetPathPack.characterAssetPath[j] = hashedPaths[2 + j];
		}
		return hpOmniLive2DAssetPathPack;
	}

	/// <summary>
	/// Works in two passes. First an empty character extra map is made for every live. Then each
	/// extra row is filed under its liveId and characterId, a later row with the same pair
	/// replacing an earlier one. Finally each live whose stageDecoId is found gets an entry
	/// combining its own paths with the stage decoration paths.
	/// </summary>
	public void BuildEntries()
	{
		HpMasterLive[] masterLives = HpServiceLocator.GetOrCreateInstance().pMasterDataService.GetMasterData<HpMasterLive>().Values.ToArray<HpMasterLive>();
		Dictionary<int, HpMasterLiveStageDeco> stageDecos = HpServiceLocator.GetOrCreateInstance().pMasterDataService.GetMasterData<HpMasterLiveStageDeco>();
		HpMasterLiveCharacterEx[] characterExs = HpServiceLocator.GetOrCreateInstance().pMasterDataService.GetMasterData<HpMasterLiveCharacterEx>().Values.ToArray<HpMasterLiveCharacterEx>();
		Dictionary<int, Dictionary<int, string>> characterExPathsByLive = new Dictionary<int, Dictionary<int, string>>();
		foreach (HpMasterLive hpMasterLive in masterLives)
		{
			characterExPathsByLive[(int)hpMasterLive.keyId] = new Dictionary<int, string>();
		}
		foreach (HpMasterLiveCharacterEx hpMasterLiveCharacterEx in characterExs)
		{
			characterExPathsByLive[hpMasterLiveCharacterEx.liveId][hpMasterLiveCharacterEx.characterId] = hpMasterLiveCharacterEx.assetPath;
		}
		HpMasterLive hpMasterLive2 = null;
		HpMasterLiveStageDeco hpMasterLiveStageDeco = null;
		Dictionary<int, string> characterExPaths = null;
		this.mbrLiveAssetEntries = new Dictionary<int, ZaldeTixAssetResolverEntry>();
		for (int j = 0; j < masterLives.Length; j++)
		{
			hpMasterLive2 = masterLives[j];
			if (stageDecos.TryGetValue(hpMasterLive2.stageDecoId, out hpMasterLiveStageDeco))
			{
				// Always succeeds, since every live got a map in the first pass.
				if (characterExPathsByLive.TryGetValue((int)hpMasterLive2.keyId, out characterExPaths))
				{
					this.mbrLiveAssetEntries[(int)hpMasterLive2.keyId] = new ZaldeTixAssetResolverEntry(hpMasterLive2.assetPath, hpMasterLiveStageDeco.assetPath, hpMasterLiveStageDeco.asset2dPath, characterExPaths, hpMasterLive2.asset2dPath);
				}
			}
		}
	}
}
