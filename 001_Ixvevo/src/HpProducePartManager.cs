/*
 * Keeps one active quest session ("produce") of either the main or the marathon kind, plus the
 * items gathered during it. StartProduce and RestartProduce first end any current session, then
 * build the matching nested subclass, store it in a static dictionary keyed by an instance id, and
 * make it current. EndProduce can copy the gathered items into the user's items, then removes the
 * instance and clears the current one. Each instance holds a unit index, quest id, event id and
 * song ids, and files added items under their categories or a catch-all one. The two subclasses
 * differ in which deck they read and in which API type each HTTP method maps to.
 */
using System.Collections.Generic;
using System.Linq;

public class HpProducePartManager {
	public enum eQUEST_TYPE {
		MAIN,
		MARATHON,
	}

	/// <summary>
	/// Main sessions use this key, and marathon sessions use their marathon id. StartProduce
	/// refuses a marathon id of -1, so the two kinds of key do not collide.
	/// </summary>
	const int c_MAIN_INSTANCE_ID = -1;
	protected int mbrUnitIndex = -1;
	int mbrQuestId = -1;
	int mbrEventId = -1;
	List<HpItemCategory> mbrGotItemCategoryList;
	List<int> mbrSongIds;

	/// <summary>
	/// Catch-all category for items whose id no category in mbrGotItemCategoryList holds. It is
	/// appended to the cloned list only when it holds some quantity.
	/// </summary>
	HpItemCategory mbrNilItemCategory;

	// protected constructor
	protected HpProducePartManager( int sUnitIndex, int sQuestId, int sEventId, List<int> pSongIds ) {
		mbrGotItemCategoryList = new List<HpItemCategory>();
		this.mbrUnitIndex = sUnitIndex;
		this.mbrQuestId = sQuestId;
		this.mbrEventId = sEventId;
		this.mbrSongIds = pSongIds;
		this.mbrNilItemCategory = new HpItemCategory();
		this.mbrNilItemCategory.name = "その他";
	}

	//-------------------------------------
	// static メソッド
	//-------------------------------------
	static eQUEST_TYPE s_CurrentQuestType = eQUEST_TYPE.MAIN;
	/// <summary>
	/// Entries are added only by StartProduce and removed only by EndProduce.
	/// </summary>
	static Dictionary<int, HpProducePartManager> s_InstanceDic = new Dictionary<int, HpProducePartManager>();
	static HpProducePartManager s_CurrentInstance = null;
	static HpResponseAreasQuest s_CurrentQuest = null;
	public static HpProducePartManager CurrentQuest() { return s_CurrentInstance; }

	public static void StartProduceMain( int sUnitIndex, int sQuestId, List<int> pSongIds ) {
		StartProduce( eQUEST_TYPE.MAIN, sUnitIndex, sQuestId, pSongIds );
	}

	public static void StartProduceMarathon( int sUnitIndex, int sQuestId, int sMarathonId, List<int> pSongIds ) {
		StartProduce( eQUEST_TYPE.MARATHON, sUnitIndex, sQuestId, sMarathonId, pSongIds );
	}

	public static void RestartProduceMain( HpResponseQuests pQuests ) {
		// The session's song ids come from the songs the quest requires.
		var tmpSongIds = pQuests.quest.requiringSongs.Select( pSong => pSong.id ).ToList();
		RestartProduce( eQUEST_TYPE.MAIN, pQuests, 0, tmpSongIds );
	}

	public static void RestartProduceMarathon( HpResponseQuests pQuests, int sMarathonId ) {
		var tmpSongIds = pQuests.quest.requiringSongs.Select( pSong => pSong.id ).ToList();
		RestartProduce( eQUEST_TYPE.MARATHON, pQuests, sMarathonId, tmpSongIds );
	}

	public static void EndProduce( bool bClear = false ) {
		var tmpManager = CurrentQuest();
		if ( tmpManager == null ) {
			return;
		}

		// With bClear, the gathered items, including the catch-all category when it holds any, are
		// added to the user's items before the session is dropped.
		if ( bClear ) {
			var tmpUserItems = HpUserData.GetUserItems();
			foreach ( var tmpCategory in tmpManager.ClonedGotItemCategoryList() ) {
				tmpUserItems.Add( tmpCategory.categoryItems.items );
			}
		}

		foreach ( var tmpInstance in s_InstanceDic ) {
			if ( tmpManager == tmpInstance.Value ) {
				// The break right after Remove keeps foreach from advancing an enumerator over a
				// dictionary that has been modified, which would throw.
				s_InstanceDic.Remove( tmpInstance.Key );
				break;
			}
		}
		s_CurrentInstance = null;
	}

	public static bool IsProducing() {
		return CurrentQuest() != null;
	}

	/// <summary>
	/// The type stays as set by the last start, even after EndProduce.
	/// </summary>
	public static bool IsMain() {
		return s_CurrentQuestType == eQUEST_TYPE.MAIN;
	}

	public static bool IsMarathon() {
		return s_CurrentQuestType == eQUEST_TYPE.MARATHON;
	}

	public static void CheckProducing() {
	}

	/// <summary>
	/// Quest data is held apart from the session instance, and EndProduce does not clear it.
	/// </summary>
	public static void SetQuestData( HpResponseAreasQuest pQuestData ) {
		s_CurrentQuest = pQuestData;
	}
	public static HpResponseAreasQuest GetQuestData() {
		return s_CurrentQuest;
	}

	static void StartProduce( eQUEST_TYPE eQuestType, int sUnitIndex, int sQuestId, List<int> pSongIds ) {
		StartProduce( eQuestType, sUnitIndex, sQuestId, -1, pSongIds );
	}
	static void StartProduce( eQUEST_TYPE eQuestType, int sUnitIndex, int sQuestId, int sMarathonId, List<int> pSongIds ) {
		// The type is recorded before the old session ends. So when a marathon start with id -1
		// creates nothing, IsMarathon still reports true while CurrentQuest is null.
		s_CurrentQuestType = eQuestType;
		if ( CurrentQuest() != null ) {
			EndProduce( false );
		}
		int tmpInstanceId = c_MAIN_INSTANCE_ID;

		if ( s_CurrentQuestType == eQUEST_TYPE.MAIN ) {
			s_InstanceDic[tmpInstanceId] = new HpMainProducePartManager( sUnitIndex, sQuestId, tmpInstanceId, pSongIds );
		} else if ( s_CurrentQuestType == eQUEST_TYPE.MARATHON ) {
			tmpInstanceId = sMarathonId;
			// -1 is the value the four-argument overload passes. No instance is stored here, so
			// the check below leaves CurrentQuest null.
			if ( sMarathonId == -1 ) {
				// 異常
			} else {
				s_InstanceDic[tmpInstanceId] = new HpMarathonProducePartManager( sUnitIndex, sQuestId, tmpInstanceId, pSongIds );
			}
		} else {
			return;
		}

		// Only an instance stored just above becomes current.
		if ( s_InstanceDic.ContainsKey( tmpInstanceId ) ) {
			s_CurrentInstance = s_InstanceDic[tmpInstanceId];
		}
	}

	static void RestartProduce( eQUEST_TYPE eQuestType, HpResponseQuests pQuests, int sMarathonId = 0, List<int> pSongIds = null ) {
		// Deck numbers are 1-based and unit indexes are 0-based, so one is subtracted here. The
		// main GetUserDeck adds it back. For main sessions the passed id is ignored, because the
		// key is c_MAIN_INSTANCE_ID.
		StartProduce( eQuestType, pQuests.user.deck.num - 1, (int)pQuests.quest.id, sMarathonId, pSongIds );
		// Empties the category list and the catch-all items for the restarted session.
		CurrentQuest().UpdateGotItemCategoryList( pQuests.quest.rewards );
	}

	public int GetUnitIndex() {
		return mbrUnitIndex;
	}

	public int GetQuestId() {
		return mbrQuestId;
	}

	public int GetEventId() {
		return mbrEventId;
	}

	public List<int> GetSongIds() {
		return mbrSongIds;
	}

	/// <summary>
	/// Only the list is new: the categories are the same objects, so changes to them reach the
	/// manager. The collection initializer appends the catch-all category after the copied ones.
	/// </summary>
	public List<HpItemCategory> ClonedGotItemCategoryList( bool bContainNilItemCategory = true ) {
		if ( bContainNilItemCategory && mbrNilItemCategory.categoryItems.CountTotalQuantity() > 0 ) {
			return new List<HpItemCategory>( mbrGotItemCategoryList ){ mbrNilItemCategory };
		} else {
			return new List<HpItemCategory>( mbrGotItemCategoryList );
		}
	}

	/// <summary>
	/// Returns the new total for the item; an item id that no category holds goes into the
	/// catch-all category.
	/// </summary>
	public int AddItem( HpUserItem pItem ) {
		// The first category whose items hold the same item id takes the quantity, and its new
		// total is returned.
		foreach ( var tmpCategory in mbrGotItemCategoryList ) {
			HpUserItem tmpUserItem = tmpCategory.categoryItems.NullableFind( pItem.itemId );
			if ( tmpUserItem != null ) {
				tmpUserItem.Increase( pItem.GetQuantity() );
				return tmpUserItem.GetQuantity();
			}
		}
		return mbrNilItemCategory.categoryItems.IncreaseItem( pItem.id, pItem.itemId, pItem.GetQuantity(), pItem.endAt );
	}

	public void UpdateGotItemCategoryList( List<HpResponseQuestsReward> pRewardList ) {
		mbrGotItemCategoryList.Clear();
		mbrNilItemCategory.categoryItems.items.Clear();
	}

	/// <summary>
	/// The base class has no deck; each subclass overrides this.
	/// </summary>
	public virtual HpUserDeck GetUserDeck() {
		return null;
	}

	public virtual HpAPIDef.eAPITYPE GetQuestAPIType( HpWeb.ePARAMMETHOD eParamMethod ) {
		return HpAPIDef.eAPITYPE.CURRENT_QUEST_GET;
	}

	class HpMainProducePartManager : HpProducePartManager {
		public HpMainProducePartManager( int sUnitIndex, int sQuestId, int sEventId, List<int> pSongIds ) : base( sUnitIndex, sQuestId, sEventId, pSongIds ) {
			var umDecks = (HpUserDecks)HpUserData.GetUserTable( HpDef.eUSERTABLE.DECK );
		}
		public override HpUserDeck GetUserDeck() {
			var umDecks = (HpUserDecks)HpUserData.GetUserTable( HpDef.eUSERTABLE.DECK );
			// Main decks are matched by their 1-based num. FirstOrDefault gives null when no deck
			// matches.
			HpUserDeck tmpDeck = umDecks.mainQuestDecks.FirstOrDefault( pDeckTmp => {
				return pDeckTmp.num == ( this.mbrUnitIndex + 1 );
			} );
			return tmpDeck;
		}
		public override HpAPIDef.eAPITYPE GetQuestAPIType( HpWeb.ePARAMMETHOD eParamMethod ) {
			if ( eParamMethod == HpWeb.ePARAMMETHOD.GET ) {
				return HpAPIDef.eAPITYPE.CURRENT_QUEST_GET;
			} else if ( eParamMethod == HpWeb.ePARAMMETHOD.POST ) {
				return HpAPIDef.eAPITYPE.CURRENT_QUEST_POST;
			} else if ( eParamMethod == HpWeb.ePARAMMETHOD.PATCH ) {
				return HpAPIDef.eAPITYPE.CURRENT_QUEST_PATCH;
			} else if ( eParamMethod == HpWeb.ePARAMMETHOD.DELETE ) {
				return HpAPIDef.eAPITYPE.CURRENT_QUEST_DELETE;
			}
			return HpAPIDef.eAPITYPE.CURRENT_QUEST_GET;
		}
	}

	class HpMarathonProducePartManager : HpProducePartManager {
		public HpMarathonProducePartManager( int sUnitIndex, int sQuestId, int sEventId, List<int> pSongIds ) : base( sUnitIndex, sQuestId, sEventId, pSongIds ) {
			var umDecks = (HpUserDecks)HpUserData.GetUserTable( HpDef.eUSERTABLE.DECK );
		}
		public override HpUserDeck GetUserDeck() {
			var umDecks = (HpUserDecks)HpUserData.GetUserTable( HpDef.eUSERTABLE.DECK );
			// Marathon decks are indexed directly by the 0-based unit index, not matched by num.
			HpUserDeck tmpDeck = umDecks.marathonDecks[this.mbrUnitIndex];
			return tmpDeck;
		}
		public override HpAPIDef.eAPITYPE GetQuestAPIType( HpWeb.ePARAMMETHOD eParamMethod ) {
			if ( eParamMethod == HpWeb.ePARAMMETHOD.GET ) {
				return HpAPIDef.eAPITYPE.CURRENT_MARATHON_QUEST_GET;
			} else if ( eParamMethod == HpWeb.ePARAMMETHOD.POST ) {
				return HpAPIDef.eAPITYPE.CURRENT_MARATHON_QUEST_POST;
			} else if ( eParamMethod == HpWeb.ePARAMMETHOD.PATCH ) {
				return HpAPIDef.eAPITYPE.CURRENT_MARATHON_QUEST_PATCH;
			} else if ( eParamMethod == HpWeb.ePARAMMETHOD.DELETE ) {
				return HpAPIDef.eAPITYPE.CURRENT_MARATHON_QUEST_DELETE;
			}
			// Any other method falls back to the main quest's GET type, here as in the main class.
			return HpAPIDef.eAPITYPE.CURRENT_QUEST_GET;
		}
	}

}
