/*
 * Static helpers on the partial HpDef class that read master data, user data and local save data
 * to answer common game and UI questions. They cover experience per level, item names and held
 * counts, newly reached point rewards, deck slot mapping, text formatting, song ordering and
 * download path lists. Most lookups scan a master-data dictionary with LINQ and return 0, null, an
 * empty string or a default enum value when nothing matches. Item methods first map the item-type
 * string to a major category through SearchItemMajorTypeEnum, which treats unknown strings as
 * plain items, and then branch on that category.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System;
using System.Text;
using DG.Tweening;
using UnityEngine;

public partial class HpDef
{
	/// <summary>
	/// ユーザーのレベルから次レベルへの必要経験値を返す
	/// </summary>
	/// <returns></returns>
	public static bool TryGetUserLevelExp(int sLevel, out int sExp)
	{
		// This method reaches master data through the service locator, while the other lookups in
		// this class use HpMasterManager directly.
		HpMasterDataService dataService = HpServiceLocator.GetOrCreateInstance().pMasterDataService;
		// Searches by the level field rather than the dictionary key, so the scan is linear and
		// the first matching row wins if levels repeat.
		HpMasterLevel userLevel = dataService.GetMasterData<HpMasterLevel>().Values.FirstOrDefault(pLv => pLv.level == sLevel);
		//userlevelがあれば取得
		if (userLevel != null)
		{
			sExp = userLevel.exp;
			return true;
		}
		// The out value must be assigned on every path, so a missing level yields 0 together with
		// false, and callers should check the bool.
		sExp = 0;
		return false;
	}

	/// <summary>
	/// アイドルのカードレベルから次のレベルへ上がるための必要経験値を返す
	/// </summary>
	/// <param name="sCardLevel"></param>
	/// <returns></returns>
	public static int GetCardLevelExp( int sLevel, int sRarity )
	{
		Dictionary<int, HpMasterCardLevel> dict = HpMasterManager.GetMasterDataCardLevel();
		// A row matches only when both rarity and level agree, so the same level can need
		// different experience at each rarity.
		HpMasterCardLevel cardLevel = dict.Values.FirstOrDefault( pCard => pCard.rarity == sRarity && pCard.level == sLevel );
		
		//カードの経験値を取得
		if( cardLevel != null )
			return cardLevel.exp;
		// A missing row returns 0, which callers cannot tell apart from a row whose exp is
		// actually 0.
		return 0;
	}

	/// <summary>
	/// アイドルの絆レベルから次のレベルへ上がるための必要経験値を返す
	/// </summary>
	//// <param name="sTrustLevel"></param>
	/// <returns></returns>
	public static int GetTrustLevelExp(int sTrustLevel)
	{
		Dictionary<int,HpMasterCharacterTrustLevel> dict = HpMasterManager.GetMasterDataCharacterTrustLevel();
		// When nothing matches, FirstOrDefault returns a default KeyValuePair whose Value is null,
		// which is why the null check below works.
		HpMasterCharacterTrustLevel trustLevel = dict.FirstOrDefault(pair => sTrustLevel == pair.Value.level).Value;

		//絆レベルの経験値を取得
		if (trustLevel != null)
			return trustLevel.exp;
		return 0;
	}

	/// <summary>
	/// 一個先の絆レベルを取得
	/// 0でレベル１
	/// </summary>
	public static HpMasterCharacterTrustLevel FindNextTrustLevel(int sCurrentTrustLevel)
	{
		Dictionary<int, HpMasterCharacterTrustLevel> dict = HpMasterManager.GetMasterDataCharacterTrustLevel();
		if(dict == null || dict.Count == 0)
		{
			return null;
		}
		// Looks for the row one above the current level, so a current level of 0 returns the
		// level-1 row, and the highest level returns null because no row follows it.
		HpMasterCharacterTrustLevel trustLevel = dict.FirstOrDefault(pTrustLevel => pTrustLevel.Value.level == (sCurrentTrustLevel + 1)).Value;
		return trustLevel;
	}

	/// <summary>
	/// 絆レベルの最大値を探して返す
	/// </summary>
	public static HpMasterCharacterTrustLevel FindMaxTrustLevel()
	{
		Dictionary<int, HpMasterCharacterTrustLevel> dict = HpMasterManager.GetMasterDataCharacterTrustLevel();
		if(dict == null || dict.Count == 0)
		{
			return null;
		}

		// Max compares whole HpMasterCharacterTrustLevel objects with the type's own ordering, not
		// a named field, so the result depends on how that type compares.
		HpMasterCharacterTrustLevel maxLevel = dict.Values.Max();
		return maxLevel;
	}

	/// <summary>
	/// 引数のアイドルに対するイベント一覧を取得
	/// keyはイベント（フレンドシップ）の番号
	/// </summary>
	public static Dictionary<int, HpMasterCharacterFriendshipEvents> GetMasterCharacterEvents(int sCharacterID)
	{
		Dictionary<int, HpMasterCharacterFriendshipEvents> dict = HpMasterManager.GetMasterDataCharacterFriendshipEvents();
		// Filters on characterFriendshipId and copies the matches into a new dictionary that keeps
		// the original keys; an unknown character gives an empty dictionary.
		return dict.Where((KeyValuePair<int, HpMasterCharacterFriendshipEvents> pPair) => sCharacterID == pPair.Value.characterFriendshipId).ToDictionary(pPair => pPair.Key, pPair => pPair.Value);
	}

	/// <summary>
	/// 引数のアイドルに対するイベント一覧を取得
	/// keyはイベントの番号
	/// </summary>
	public static Dictionary<int, HpMasterCharacterFriendshipLevels> GetMasterCharacterLevels(int sCharacterID)
	{
		Dictionary<int, HpMasterCharacterFriendshipLevels> dict = HpMasterManager.GetMasterDataCharacterFriendshipLevels();
		// Unlike the events lookup, this one filters on the row's id field and keeps the original
		// keys in a new dictionary.
		return dict.Where((KeyValuePair<int, HpMasterCharacterFriendshipLevels> pPair) => sCharacterID == pPair.Value.id).ToDictionary(pPair => pPair.Key, pPair => pPair.Value);
	}

	/// <summary>
	/// <param name="newPoint">新しい合計ポイント</param>
	/// <param name="oldPoint">前の合計ポイント</param>
	/// <param name="marathonId">ポイントが属するマラソンID</param>
	/// ポイントの前後の値から新たに解放されたポイント報酬のマスターデータを返す
	/// </summary>
	public static HpMasterMarathonPointRewards[] FindNewlyAvailablePointRewards(int marathonId, int oldPoint, int newPoint)
	{
		// 必要ポイントが 古いポイントより上、新しいポイント以下 かつ、 指定イベントのポイントに含まれいる
		IEnumerable<KeyValuePair<int, HpMasterMarathonPoints>> points = HpMasterManager.GetMasterDataMarathonPoints()
			.Where(p => p.Value.marathonId == marathonId)
			.Where(p => oldPoint < p.Value.requiringPoint && p.Value.requiringPoint <= newPoint);

		// 必要ポイントが含まれるポイント報酬を変換
		// 指定ポイント群に含まれるポイントに対する報酬を抽出する
		HpMasterMarathonPointRewards[] ret = HpMasterManager.GetMasterDataMarathonPointRewards()
			.Select(r => r.Value)
			.Where(r => points.Any(p=>p.Key == r.pointId))
			.ToArray();

		// The point window is half-open, (oldPoint, newPoint]. For example, with old 100 and new
		// 300, thresholds of 200 and 300 qualify but 100 does not, so a reward reached earlier is
		// not returned again. Rewards are tied to thresholds by matching pointId to the point
		// dictionary key.
		return ret;
	}

	/// <summary>
	/// 引数のアイテム種別がどのカテゴリに属するのかを検索
	/// </summary>
	public static HpDef.eMAJOR_ITEM SearchItemMajorTypeEnum(string pItemType)
	{
		// Any item-type string not found in s_ItemMajorTypeDict is treated as ITEM, so unknown
		// types fall through to the plain item tables.
		HpDef.eMAJOR_ITEM eItemType = HpDef.eMAJOR_ITEM.ITEM;
		if (s_ItemMajorTypeDict.ContainsKey(pItemType))
		{
			eItemType = s_ItemMajorTypeDict[pItemType];
		}

		return eItemType;
	}

	/// <summary>
	/// 指定したアイテムタイプがカードタイプかどうかを調べる
	/// </summary>
	public static bool IsCard(string pItemType)
	{
		// Because unknown strings map to ITEM, this returns false for any type string that is not
		// registered.
		return SearchItemMajorTypeEnum(pItemType) == HpDef.eMAJOR_ITEM.CARD;
	}

	/// <summary>
	/// 指定したアイテムIDの名前を取得
	/// </summary>
	/// <returns></returns>
	public static string GetItemName(int sItemId, string pItemType, bool bReturnOneLine = false, bool bMedalDisplayTitle = true)
	{
		HpDef.eMAJOR_ITEM eType = SearchItemMajorTypeEnum(pItemType);

		switch (eType)
		{
			case HpDef.eMAJOR_ITEM.POINT:
				Dictionary<int, HpMasterPoints> dictPoints = HpMasterManager.GetMasterData<HpMasterPoints>();
				if (!dictPoints.ContainsKey(sItemId))
				{
					return string.Empty;
				}

				// Point item ids are cast straight to ePOINT_TYPE, so the point master keys and
				// the enum values must line up.
				HpDef.ePOINT_TYPE ePoint = (HpDef.ePOINT_TYPE)sItemId;
				switch (ePoint)
				{
					case ePOINT_TYPE.STONE:
					case ePOINT_TYPE.STONE_FREE:
					case ePOINT_TYPE.STONE_PAID:
						return HpLocalizeManager.GetMessage("common/m_star").message;
					case ePOINT_TYPE.PRODUCE_POINT:
						return HpLocalizeManager.GetMessage("common/produce_point").message;
					case ePOINT_TYPE.MONEY:
						return HpLocalizeManager.GetMessage("common/money").message;
				}
				// Point types other than the ones listed above leave the inner switch and end up
				// at the final empty-string return.
				break;

			case HpDef.eMAJOR_ITEM.CARD:
				// Cards in an exchange-only state get a different formatted name, and
				// bReturnOneLine chooses the single-line variant.
				HpMasterCard card = HpDef.GetMasterCardByCardID(sItemId);
				if (!bReturnOneLine)
				{
					return card.GetFormattedName(card.IsChangeOnly());
				}
				else
				{
					return card.GetFormattedOneLinedName(card.IsChangeOnly());
				}

			case HpDef.eMAJOR_ITEM.SONG:
				HpMasterSong song = HpMasterManager.GetMasterDataSingle<HpMasterSong>(sItemId, null);

				return song.title;
			case HpDef.eMAJOR_ITEM.MEMORIAL_CARD:
				HpMasterMemorialCard memorial = HpMasterManager.GetMasterDataSingle<HpMasterMemorialCard>(sItemId, null);

				return memorial.title;

			case eMAJOR_ITEM.MEDAL:
				//idがkeyIdにあるものをリストから探す
				HpMasterMedals medal = HpMasterManager.GetMasterData<HpMasterMedals>().Values.FirstOrDefault(pmedal => (int)pmedal.keyId == sItemId);
				if (medal != null)
				{
					if (bMedalDisplayTitle)
					{
						return medal.GetDisplayTitle();
					}
					else
					{
						return medal.title;
					}
				}
				return string.Empty;

			default:
				// Plain items, along with every category not handled above, are named from the
				// item master, and an unknown id gives an empty string.
				Dictionary<int, HpMasterItems> dictItems = HpMasterManager.GetMasterItems();
				if (!dictItems.ContainsKey(sItemId))
				{
					return string.Empty;
				}
				return dictItems[sItemId].name;
		}

		return string.Empty;
	}

	/// <summary>
	/// 指定したアイテムの所持個数を取得
	/// </summary>
	public static int GetPossessionItemNum(int sItemId, string pItemType)
	{
		// Convenience overload that resolves the type string first, so unknown type strings are
		// counted as plain items.
		return GetPossessionItemNum(sItemId, SearchItemMajorTypeEnum(pItemType));
	}

	/// <summary>
	/// 指定したアイテムの所持個数を取得
	/// </summary>
	public static int GetPossessionItemNum(int sItemId, HpDef.eMAJOR_ITEM eItemType)
	{
		switch (eItemType)
		{
			case HpDef.eMAJOR_ITEM.POINT:
				switch ((HpDef.ePOINT_TYPE)sItemId)
				{
					case ePOINT_TYPE.STONE:
						// STONE reports the free and paid stone total from GetTotalStone, while
						// STONE_FREE and STONE_PAID report each balance on its own.
						return HpUserData.GetUserDataCommon().GetTotalStone();
					case ePOINT_TYPE.STONE_FREE:
						return HpUserData.GetUserDataCommon().freeStone;
					case ePOINT_TYPE.STONE_PAID:
						return HpUserData.GetUserDataCommon().paidStone;
					case ePOINT_TYPE.PRODUCE_POINT:
						return HpUserData.GetUserDataCommon().producePoint;
					case ePOINT_TYPE.MONEY:
						// Money always reports 0 here, and point types that are not listed break
						// out of the switch and also reach the final 0.
						return 0;
				}
				break;

			case eMAJOR_ITEM.ITEM:
				return HpUserData.GetUserItems().GetItemQuantity(sItemId);

			case eMAJOR_ITEM.CARD:
				HpUserCard userCard = HpUserData.GetUserCards().SearchCardFromCardId(sItemId);
				if (userCard != null)
				{
					// For cards this returns the limit-break count of the first owned copy that
					// SearchCardFromCardId finds, not the number of copies owned; an unowned card
					// gives 0.
					return userCard.limitBreakingsCount;
				}
				break;

			case HpDef.eMAJOR_ITEM.SONG:
				return 0;
		}

		// Song and any other category not listed report 0.
		return 0;
	}

	/// <summary>
	/// 指定したアイテムの所持数を減らす。
	/// 減らし過ぎには注意
	/// </summary>
	public static void ReducePossessionItem(int sItemId, string pItemType, int sReduceQuantity)
	{
		HpDef.eMAJOR_ITEM eType = SearchItemMajorTypeEnum(pItemType);

		switch (eType)
		{
			case HpDef.eMAJOR_ITEM.POINT:
				// Points are reduced by the amount given, while items are handled below by passing
				// the remaining quantity.
				HpUserData.GetUserDataCommon().ReducePoint(sItemId, sReduceQuantity);
				break;

			case eMAJOR_ITEM.ITEM:
				int possessItemNum = HpUserData.GetUserItems().GetItemQuantity(sItemId);
				possessItemNum -= sReduceQuantity;
				// ReduceItem receives the quantity that should be left after the reduction, not
				// the amount removed. For example, holding 5 and reducing by 2 passes 3.
				// Categories other than POINT and ITEM are ignored.
				HpUserData.GetUserItems().ReduceItem(sItemId, possessItemNum, true);
				break;
		}
	}

	/// <summary>
	/// 指定した通貨の所持限界を取得
	/// </summary>
	public static int FindPossessionLimit(HpDef.ePOINT_TYPE ePoint)
	{
		Dictionary<int, HpMasterPoints> dict = HpMasterManager.GetMasterData<HpMasterPoints>();
		if (!dict.ContainsKey((int)ePoint))
		{
			return 0;
		}
		// A point type with no master row reports a limit of 0.
		return dict[(int)ePoint].possessionLimit;
	}

	/// <summary>
	/// ライブ報酬タイプの種別が何なのかを返す
	/// </summary>
	public static HpDef.eLIVE_REWARD_TYPE GetRewardTypeNum(string pRewardType)
	{
		if (!s_rewardTypeDict.ContainsKey(pRewardType))
		{
			// Reward type strings that are not registered are treated as WORK.
			return HpDef.eLIVE_REWARD_TYPE.WORK;
		}

		return s_rewardTypeDict[pRewardType];
	}

	/// <summary>
	/// 指定した型（列挙）が持つ項目の数を取得
	/// </summary>
	public static Int32 GetEnumItemCount<T>() where T : struct
	{
		// Counts names rather than distinct values, so two names that share one value each count
		// once.
		Int32 eItemMax = Enum.GetNames(typeof(T)).Length;
		return eItemMax;
	}

	/// <summary>
	/// 指定した型（列挙）が持つ項目から一つをランダムに抽選
	/// </summary>
	public static T CalcRandomEnumValue<T>()
	{
		// OrderBy reads each key once per element, so sorting on UnityEngine.Random.value shuffles
		// the values. An enum with no members gives default(T).
		T returnValue =
		Enum.GetValues(typeof(T))//引数のenum型の要素を取得
		.Cast<T>()//anyをT型に変換
		.OrderBy(_ => UnityEngine.Random.value)//順序をランダムにソート
		.FirstOrDefault();//先頭の要素を返す（無ければデフォルト値）
		return returnValue;
	}

	/// <summary>
	/// 引数の値をユーザー人数に変換して文字列で返す
	/// 人数式の数字文字の挿入
	/// </summary>
	public static string CreatePeopleNumString(int sNum, bool bAddUnit = true)
	{
		// 一つ当たりの区切りの桁数
		int numDigitPerBreak = 4;
		// 単位文字
		String[] pStrings = { "万", "億" };

		// 数値を文字列へ変換
		string str = sNum.ToString();

		// 単位文字列が無くなるまで繰り返す
		for (int i = 0; i < pStrings.Length && (numDigitPerBreak * (i + 1) + i) < str.Length; i++)
		{
			// Every four digits from the right a unit character is inserted; the + i term skips
			// the character added on the previous pass. For example, 123456789 becomes 12345万6789
			// after the first pass, then 1億2345万6789. A string whose length does not exceed the
			// offset is left alone, so 9999 gets no unit.
			str = str.Insert(str.Length - (numDigitPerBreak * (i + 1) + i), pStrings[i]);
		}

		if (bAddUnit)
		{
			// With bAddUnit true the people counter is appended, giving 1億2345万6789人 in the
			// example above.
			str += "人";        // 付加文字追加
		}

		return str;
	}

	/// <summary>
	/// ライブのタイプを文字列として返す
	/// </summary>
	/// <param name="eType"></param>
	/// <returns></returns>
	public static string GetStringFromLiveType(HpDef.eLIVE_TYPE eType)
	{
		switch (eType)
		{
			case HpDef.eLIVE_TYPE.STANDARD:
				return "main";

			case HpDef.eLIVE_TYPE.SAIKO_LIVE:
				return "saiko_live";

			case HpDef.eLIVE_TYPE.MARATHON_EVENT:
				return "marathon";

			case HpDef.eLIVE_TYPE.CYCLE_EVENT:
				return "cycle";
		}

		// Live types not listed fall back to the standard "main" string.
		return "main";
	}


	/// <summary>
	/// アウトゲーム時のデッキ配置を、インゲーム時デッキ配置へ変換するコンバート用配列を取得
	/// </summary>
	/// <returns></returns>
	public static int[] GetDeckIndexConvertArrayOutgameToIngame(int sLiveId)
	{
		HpMasterLive masterLive = null;
		//masterdataからdictionary取得
		//dictionaryにliveIDがあれば取得
		if (!HpMasterManager.GetMasterLives().TryGetValue(sLiveId, out masterLive))
		{
			// An unknown live id returns null, so callers that index into the result must pass a
			// known id.
			return null;
		}

		//要素数は番組数
		int[] convertArray = new int[5];
		//アウトゲーム=index要素番目 が インゲーム番号要素 に並ぶ
		convertArray[0] = masterLive.characterPosition1;
		// Index i is the out-game deck slot and the value is that slot's in-game position taken
		// from the live's characterPosition columns, always five entries.
		convertArray[1] = masterLive.characterPosition2;
		convertArray[2] = masterLive.characterPosition3;
		convertArray[3] = masterLive.characterPosition4;
		convertArray[4] = masterLive.characterPosition5;

		return convertArray;
	}

	/// <summary>
	/// アウトゲーム時のカードインデックスを、インゲーム時のインデックスへ変換
	/// </summary>
	public static int ConvertDeckIndexOutgameToIngame(int sLiveId, int sCardIndexInOutgame)
	{
		// The live id must exist and the index must be 0 to 4, because the array is indexed
		// directly.
		int[] convertArray = GetDeckIndexConvertArrayOutgameToIngame(sLiveId);
		return convertArray[sCardIndexInOutgame];
	}


	/// <summary>
	/// イベントIDからその時出てくるテロップの画像URLリストを取得
	/// </summary>
	/// <param name="pEventType">イベントの種類</param>
	/// <param name="pEventId">イベントのid</param>
	public static List<string> GetDescriptionSpriteUrls(out List<HpMasterDescriptions> pDescriptionList, string pEventType, int sEventId = 0)
	{
		//masterの説明データを取得
		Dictionary<int, HpMasterDescriptions> dictDescriptions = HpMasterManager.GetMasterDescriptions();
		//説明のイベントタイプとイベントがそろうリストを取得
		pDescriptionList = dictDescriptions.Values.Where(pDescription => pDescription.eventType == pEventType && pDescription.eventId == sEventId).ToList();
		// The returned URL list has the same order and length as the description list passed out,
		// so index i in one matches index i in the other.
		List<string> spriteUrlList = pDescriptionList.Select(pDescription => pDescription.imagePath).ToList();
		return spriteUrlList;
	}

	/// <summary>
	/// 不正な位置で改行が発生しないように、区切り文字で分けた単語単位でテキストへ改行を挿入。
	/// １文字ごとに文字数をカウントして、一行を超えたら改行を挿入。
	/// </summary>
	public static string ConvertPipeLineText(string pStr, int sCharaPerLine)
	{
		// Text is split only at s_WORD_SPLIT_CHAR, so words are never broken in the middle.
		String[] splitWord = { s_WORD_SPLIT_CHAR };
		String[] aWord = pStr.Split(splitWord, StringSplitOptions.None);
		string result = string.Empty;
		string appendStr = string.Empty;

		//単語を取得することで、日本語と英語どちらも対応可能に
		int[] wordSize = new int[aWord.Length];
		for(int i=0; i < aWord.Length; ++i)
		{
			int wordLength = aWord[i].Length;
			for(int j=0; j<wordLength; ++j)
			{
				string slicedWord = aWord[i].Substring(j, 1); //１文字ずつ切り取って処理
				// Each character's width is its UTF-8 byte count capped at s_WORD_EM_SIZE, so
				// single-byte characters count 1 and multi-byte characters count at most one em.
				wordSize[i] += Mathf.Min(s_WORD_EM_SIZE, System.Text.Encoding.UTF8.GetByteCount(slicedWord));
			}
		}

		int currentWordIndex = 0;
		// The line limit is measured in the same units as wordSize: characters per line times the
		// em width.
		int breakLineRange = sCharaPerLine * s_WORD_EM_SIZE;

		for (int i = 0; i < aWord.Length; ++i)
		{
			//文字の追加
			appendStr += aWord[i];
			currentWordIndex += wordSize[i];

			//改行可能な終了点じゃなければスキップ
			if (i + 1 >= wordSize.Length || currentWordIndex + wordSize[i + 1] < breakLineRange)
				continue;

			appendStr += Environment.NewLine;
			result += appendStr;
			appendStr = null;
			currentWordIndex = 0;
		}

		// Whatever is left in the current line after the loop is appended without a trailing
		// newline.
		result += appendStr;

		return result;
	}

	/// <summary>
	/// htmlのカラーコードからUnityのColor型に変換
	/// </summary>
	/// <returns>The html string to color.</returns>
	/// <param name="PHtmlColor">P html color.</param>
	public static Color CreateColorFromHtmlString(string pHtmlColor)
	{
		Color color;
		// The bool from TryParseHtmlString is not checked, so a string that fails to parse still
		// returns whatever color the call left behind.
		ColorUtility.TryParseHtmlString(pHtmlColor, out color);
		return color;
	}

	/// <summary>
	/// ヘルプのベースURLを取得
	/// </summary>
	/// <returns></returns>
	public static string GetHelpBaseUrl()
	{
		// Fills the help URL format with the server host picked by the current server type, which
		// indexes HpAPIDef.s_SERVER.
		return String.Format(c_HELP_WEB_VIEW_URL_FORMAT, HpAPIDef.s_SERVER[(int)HpAPIManager.GetServerType()]);
	}
	/// <summary>
	/// ベースURLに引数のkeyを紐づけして返す
	/// </summary>
	public static string GetHelpUrlFromConsts(string key)
	{	
		// The key names a const master row whose value is the relative help page path, joined to
		// the base URL with a slash.
		string url = HpMasterManager.GetMasterDataConst()[key].value;
		return GetHelpBaseUrl() + "/" + url;
	}

	/// <summary>
	/// 新しい思い出が開放されていたらtrue
	/// </summary>
	public static bool IsExistNewIdolMemory()
	{
		// The flag is read from the story namespace file and defaults to false when it has never
		// been set.
		return HpLocalDataManager.Get<bool>(c_NEW_IDOL_MEMORY, false, c_NAMESPACE_STORY_FILE);
	}
	/// <summary>
	/// 新しい思い出開放のフラグを更新
	/// </summary>
	public static void UpdateIdolMemoryNewBatch()
	{
		// Only sets the flag to true, then saves the story file at once so the flag is kept across
		// restarts.
		HpLocalDataManager.Set<bool>(c_NEW_IDOL_MEMORY, true, c_NAMESPACE_STORY_FILE);
		HpLocalDataManager.Save(c_NAMESPACE_STORY_FILE);
	}

	/// <summary>
	/// 楽曲IDの優先順にソート
	/// </summary>
	/// <param name="bReverse">trueなら優先順と逆順でソート</param>
	public static void SortSongIdListByPriority(List<int> pMstSongIds, bool bReverse = false)
	{
		if(bReverse)
		{
			// Swapping the arguments reverses the order CompareSongId produces.
			pMstSongIds.Sort((int sIdThis, int sIdOther) => {return CompareSongId(sIdOther, sIdThis);});
		}
		else
		{
			pMstSongIds.Sort(CompareSongId);
		}
	}

	private static int CompareSongId(int sIdThis, int sIdOther)
	{
		HpMasterSong songThis = HpMasterManager.GetMasterDataSingle<HpMasterSong>(sIdThis, null);
		HpMasterSong songOther = HpMasterManager.GetMasterDataSingle<HpMasterSong>(sIdOther, null);

		if(songThis == null || songOther == null)
		{
			// If either id has no song master row, the pair compares as equal, so unknown songs
			// keep no defined position.
			return 0;
		}

		int priorityThis = songThis.priority;
		int priorityOther = songOther.priority;

		if (priorityThis < priorityOther)
		{
			// A lower priority sorts later, so higher priority values come first. For example,
			// priorities 5 and 3 compare as -1, which places the 5 song ahead.
			return 1;
		}
		else if (priorityThis > priorityOther)
		{
			return -1;
		}

		return 0;
	}


	/// <summary>
	/// ライブの難易度文字列を取得
	/// </summary>
	public static string GetSongDifficultyString(OrDef.eDIFFICULTY eDifficulty)
	{
		switch(eDifficulty)
		{
			case OrDef.eDIFFICULTY.DEBUT:
				return HpLocalizeManager.GetMessage("common/song_difficulty_debut").message;
			case OrDef.eDIFFICULTY.REGULAR:
				return HpLocalizeManager.GetMessage("common/song_difficulty_regular").message;
			case OrDef.eDIFFICULTY.PRO:
				return HpLocalizeManager.GetMessage("common/song_difficulty_pro").message;
		}
		// Difficulties not listed, which includes any value other than DEBUT, REGULAR and PRO, use
		// the free label.
		return HpLocalizeManager.GetMessage("common/song_difficulty_free").message;
	}

	/// <summary>
	/// ライブの難易度文字列テキストの色を取得
	/// </summary>
	public static Color GetSongDifficultyTextColor(OrDef.eDIFFICULTY eDifficulty)
	{
		switch(eDifficulty)
		{
			case OrDef.eDIFFICULTY.DEBUT:
				return CreateColorFromHtmlString(c_COLOR_DEBUT);
			case OrDef.eDIFFICULTY.REGULAR:
				return CreateColorFromHtmlString(c_COLOR_REGULAR);
			case OrDef.eDIFFICULTY.PRO:
				return CreateColorFromHtmlString(c_COLOR_PRO);
		}
		// Unlisted difficulties are drawn in black.
		return CreateColorFromHtmlString(c_COLOR_BLACK);
	}

	/// <summary>
	/// メインクエストのミッションに対応したセット報酬データを生成
	/// </summary>
	public static HpMainQuestMissionRewardSet CreateMainQuestMissionRewardSet(HpMasterMainQuestConditionMission pMission)
	{
		// ミッションに対応する報酬アイテムの一覧を取得
		List<HpMasterMainQuestConditionMissionRewardItem> rewardList = HpMasterManager.GetMasterData<HpMasterMainQuestConditionMissionRewardItem>().Values
			.Where((HpMasterMainQuestConditionMissionRewardItem pReward) =>{ return pReward.rewardSetId == pMission.rewardSetId; })
			.ToList();
		// 一種類の報酬は必ず登録されている前提
		int maxItemIndex = rewardList.Count;

		// Song rewards fill rewardSong and every other type fills rewardItem; if several rewards
		// of one kind exist, the last one in enumeration order wins.
		HpMainQuestMissionRewardSet rewardSet = new HpMainQuestMissionRewardSet();
		for (int i = 0; i < maxItemIndex; ++i)
		{
			HpDef.eMAJOR_ITEM itemType = HpDef.SearchItemMajorTypeEnum(rewardList[i].itemType);

			if (itemType == HpDef.eMAJOR_ITEM.SONG)
			{
				rewardSet.rewardSong = rewardList[i];
			}
			else
			{
				rewardSet.rewardItem = rewardList[i];
			}
		}

		return rewardSet;
	}

	/// <summary>
	/// プレハブの複製を作成し、指定オブジェクト配下に追加後、コンポーネントを返す
	/// </summary>
	public static T Create<T>(GameObject pPrefab, Transform pParent, bool bIsActive = true)
	{
		// The copy is activated or deactivated before it is parented, and SetParent with false
		// keeps the prefab's local position, rotation and scale under the new parent.
		GameObject obj = UnityEngine.Object.Instantiate<GameObject>(pPrefab);
		obj.SetActive(bIsActive);
		obj.transform.SetParent(pParent, false);
		// Returns default(T) when the prefab has no component of type T.
		return obj.GetComponent<T>();
	}

	/// <summary>
	/// StreamingAssets のファイルをロードして返す。
	/// iOSの場合は WWW で読み込み、完了まで待機する。
	/// </summary>
	public static byte[] LoadStreamingAsset(string pPath)
	{
		string path = Application.streamingAssetsPath + "/" + pPath;
		// On iOS the file is fetched with WWW and the loop spins until it finishes, which blocks
		// the calling thread.
		if( GetSelfPlatform() == ePLATFORM.IOS )
		{
			WWW www = new WWW(path);
			// 本当なら yield return で処理を待つべきだが、ここは諦めて完了までのループ文でお茶を濁す
			while (!www.isDone) { };
			return www.bytes;
		}
		else
		{
			// On other platforms the file is read straight from disk, and a missing file returns
			// null.
			if (!File.Exists(path))
				return null;
			return File.ReadAllBytes(path);
		}
	}

	/// <summary>
	/// チャンネル情報に合わせて確認窓記載の住所とリンクを書き換える
	/// </summary>
	/// <param name="pStr">書き換える前の確認窓記載</param>
	/// <returns></returns>
	public static string RewriteAddressAndLinkContract(string pStr)
	{
		string address = HpLocalizeManager.GetMessage("contract/contact_us_address_google_play").message;    // 事業者の連絡先情報
		string link = HpLocalizeManager.GetMessage("contract/quality_faq_google_play").message;

		// Replaces every [ADDRESS] and [PATH] placeholder with localized contact and FAQ text; a
		// string without placeholders comes back unchanged.
		pStr = pStr.Replace("[ADDRESS]", address);
		pStr = pStr.Replace("[PATH]", link);

		return pStr;
	}

	/// <summary>
	/// 指定したフルパスのファイルに指定したバイト配列を書き込む
	/// 指定したパスのディレクトリが無ければ事前に作る
	/// </summary>
	public static void WriteBytesData(string pPath, byte[] pBytes)
	{
		// CreateDirectory does nothing if the folder already exists, so writes into an existing
		// path are unaffected.
		Directory.CreateDirectory(Path.GetDirectoryName(pPath));
		File.WriteAllBytes(pPath, pBytes);
	}

	/// <summary>
	/// 事前ダウンロードアセットのパス一覧を作成
	/// </summary>
	public static List<string> GenerateAssetPathsToInitialDownload()
	{
		// Paths are appended in the order below and nothing removes duplicates.
		List<string> paths = new List<string>();

		// アイドル立ち絵・差し絵は、全アイドル分を事前ダウンロードする
		foreach (HpMasterCharacter pMaster in HpMasterManager.GetMasterDataCharacter().Values)
		{
			paths.AddRange(pMaster.GenerateAllSpritePathsToDownload());
		}

		// SRフェイスアイコン・トリミング開始前フェイスエフェクトは、★3カードの分を事前ダウンロードする
		foreach (HpMasterCard pMaster in HpMasterManager.GetMasterDataCard().Values)
		{
			// Only cards of rarity 1 or lower add their unchanged costume sprites to the list.
			if (pMaster.rarity <= 1)
			{
				HpMasterCardCostume pMasterCostume = HpDef.GetCardCostumeFromMasterCard(pMaster, HpDef.eCHANGE_STATE.NOT_CHANGE);
				paths.AddRange(pMasterCostume.GenerateAllSpritePathsToDownload());
			}
		}

		// ボス画像
		foreach (HpMasterUnit pMaster in HpMasterManager.GetMasterDataUnit().Values)
		{
			paths.AddRange(pMaster.GenerateAllSpritePathsToDownload());
		}

		// サウンド
		paths.AddRange(HpUIAudioPlayer.GetInitialDownloadAudioPaths());

		return paths;
	}

	/// <summary>
	/// マイページの背景画像を取得する
	/// </summary>
	/// <param name="cbLoaded">完了時コールバック</param>
	public static void GetMypageSprite(Action<Sprite> cbLoaded)
	{
		HpSpriteManager.RequestSprites(new List<string> { c_MYPAGE_BACKGROUND_PATH },
			delegate (List<Sprite> sprites)
		{
			// Only the first returned sprite is passed on, since exactly one path was requested.
			cbLoaded(sprites[0]);
		});
	}

	/// <summary>
	/// ダイアログが無い状態で画面がタッチされたかどうか
	/// </summary>
	public static bool CheckIsScreenTouched()
	{	
		//ダイアログがいるならfalse
		if(HpUIManager.IsDialogExistOnScreen() )
		{
			return false;
		}
		// GetMouseButtonUp is true only on the frame the button or touch is released, so callers
		// must poll this every frame.
		return Input.GetMouseButtonUp(0);
	}

	/// <summary>
	/// OR歌唱画面の入場アニメーションファイルのAnimKeyリストに遅延値を加算
	/// </summary>
	public static void AddDelayToAnimKeys(HpAnimPlayer pAnim, float fDelay)
	{
		// A missing player or key list is silently skipped.
		if (pAnim == null || pAnim.animKeys == null)
		{
			return;
		}

		for (int i = 0; i < pAnim.animKeys.Count; ++i)
		{
			AddDelayToAnimKey(pAnim.animKeys[i], fDelay);
		}
	}

	/// <summary>
	/// OR歌唱画面の入場アニメーションファイルのAnimKeyに遅延値を加算
	/// </summary>
	public static void AddDelayToAnimKey(HpAnimKey pAnimKey, float fDelay)
	{
		if (pAnimKey == null)
		{
			return;
		}

		pAnimKey.animDelay += fDelay;
		if (pAnimKey.animDelay < 0.0f)
		{
			// The delay is clamped at zero, so a negative fDelay can shift a key earlier but never
			// before the start. For example, 0.3 plus -0.5 becomes 0.
			pAnimKey.animDelay = 0.0f;
		}
	}

	/// <summary>
	/// HpAnimPlayer　２つのアニメーションを結合して返す（コピーを作成して返す。元のオブジェクトには変更を加えない）
	/// </summary>
	public static List<HpAnimKey> CombineAnimKeys(HpAnimPlayer pAnim1, HpAnimPlayer pAnim2)
	{
		List<HpAnimKey> pAnimKeys = new List<HpAnimKey>();
		if (pAnim1 == null || pAnim1.animKeys == null)
		{
			// If either player or its key list is missing, an empty list is returned rather than
			// the keys of the other player.
			return pAnimKeys;
		}
		if (pAnim2 == null || pAnim2.animKeys == null)
		{
			return pAnimKeys;
		}

		for (int i = 0; i < pAnim1.animKeys.Count; ++i)
		{
			// Keys from the first player come first, followed by those of the second, each added
			// as a Copy so the source players are not changed.
			pAnimKeys.Add(pAnim1.animKeys[i].Copy(false));
		}
		for (int i = 0; i < pAnim2.animKeys.Count; ++i)
		{
			pAnimKeys.Add(pAnim2.animKeys[i].Copy(false));
		}

		return pAnimKeys;
	}

	/// <summary>
	/// HpAnimPlayer　float値を切り捨てて返す
	/// </summary>
	public static float ToFloor(float fVal, int sDigit)
	{
		float pow = Mathf.Pow(10f, sDigit);
		// Truncates toward minus infinity at the given decimal place. For example, 1.239 with 2
		// digits becomes 123.9, floored to 123, giving 1.23; -1.231 gives -1.24.
		return Mathf.Floor(fVal * pow) / pow;
	}
	/// <summary>
	/// HpAnimPlayer　double値を切り捨てて返す
	/// </summary>
	public static double ToFloor(double dVal, int sDigit)
	{
		float pow = Mathf.Pow(10f, sDigit);
		// Same truncation for doubles, with the scale factor still computed as a float.
		return Math.Floor(dVal * pow) / pow;
	}

	/// <summary>
	/// 引数の文字が半角英数字のみかどうかを調べて返す
	/// </summary>
	/// <param name="pStringToValidate"></param>
	/// <returns></returns>
	public static bool IsAlphanumericString(string pStringToValidate)
	{
		// The match depends entirely on the pattern in s_ALPHANUMERIC_REGEX.
		return s_ALPHANUMERIC_REGEX.IsMatch(pStringToValidate);
	}

	/// <summary>
	/// 引き継ぎパスワードのNGワードチェック
	/// </summary>
	public static bool ValidateTransferPassword(string pPassword)
	{
		// 文字数チェック
		if (pPassword.Length < c_TRANSFER_PASSWORD_LENGTH_MIN)
		{
			// Both length bounds are inclusive: a password is accepted at exactly the minimum or
			// maximum length.
			return false;
		}

		if(pPassword.Length > c_TRANSFER_PASSWORD_LENGTH_MAX)
		{
			return false;
		}

		// 半角英数字チェック
		return IsAlphanumericString(pPassword);
	}

	public static bool CheckIsUpdateCampaignAnnouncement(long latestCampaignTime)
	{
		// データ取得
		long unixLastAnnounceAccessedTime = HpLocalDataManager.Get<long>(c_KEY_CAMPAIGN_LAST_ACCESSED_TIME, 0);

		// With no stored access time the value defaults to 0, so any positive campaign time counts
		// as an update.
		return unixLastAnnounceAccessedTime < latestCampaignTime;
		
	}

	/// <summary>
	/// 最終更新時間と受け取った時間を比較して更新が必要かを返す
	/// </summary>
	/// <param name="lLatestItemPurchaseTime">外部から受け取ったサーバー更新時間</param>
	/// <returns></returns>
	public static bool CheckIsUpdateItemPurchase(long lLatestItemPurchaseTime)
	{
		//更新日時、アプリ内に保存してある最終更新時間を取得
		long writebackTime = GetUpdateItemPurchase();

		// Strictly greater, so a time equal to the stored one counts as not updated.
		bool bUpdated = lLatestItemPurchaseTime > writebackTime;

		//引数アイテム購入時間の方が更新が若いならtrue
		return bUpdated;
	}

	/// <summary>
	/// // アイテム購入の最終確認時間を更新する
	/// </summary>
	/// <param name="lLatestItemPurchaseTime"></param>
	public static void UpdateItemPurchase(long lLatestItemPurchaseTime)
	{
		// データ保存
		HpLocalDataManager.Set<long>(c_KEY_ITEM_PURCHASE_UPDATE_AT, GetCurrentClientTime());
		// Stores the client's current time from GetCurrentClientTime and saves at once; later
		// checks compare incoming times against the moment of this call.
		HpLocalDataManager.Save();
	}

	/// <summary>
	/// アイテム購入の最終確認時間を返す
	/// </summary>
	/// <returns></returns>
	public static long GetUpdateItemPurchase()
	{
		// Defaults to 0 when nothing has been stored, so the first CheckIsUpdateItemPurchase with
		// a positive time returns true.
		return HpLocalDataManager.Get<long>(HpDef.c_KEY_ITEM_PURCHASE_UPDATE_AT, 0);
	}

	/// <summary>
	/// アプリ説明済みファイルをリクエスト後、必要時にコールバック
	/// </summary>
	public static void ReqActOnSctDialog(Action cbSuccess)
	{
		// ローディング開始
		HpLoadingManager.ShowLoading(HpLoadingManager.eLOADTYPE.DIALOG);

		// アセット
		HpAssetDownloadManager.ReqAssets(new string[] { HpDef.s_ACT_ON_STC_PATH }, delegate (string[] pPaths)
		{
			// ローディング終了
			HpLoadingManager.HideLoading(HpLoadingManager.eLOADTYPE.DIALOG);

			// 画面取得
			HpDialogWebViewInformation.SetParameter(pPaths[0], "shop/specified_commercial_transaction_one_line", true);
			// The dialog is given the downloaded file path and a localized title key, and
			// cbSuccess runs right after the dialog is requested, not when it closes.
			HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.WEB_VIEW_INFORMATION, default(Color?), true);

			if (cbSuccess != null)
			{
				cbSuccess();
			}

		});
	}
}
