/*
 * Holds the immutable identity of a work-part quest: its type, its quest id and, for event types
 * only, an event id. Non-event quests keep an event id of -1. CreateQuestInfo builds an instance
 * from raw ids and returns the shared c_pInvalid when a required id is negative or the type is
 * neither normal nor event. Validate and IsSame count the event id only for event types.
 * FindResponseEvent uses the event id to look up marathon or cycle event data.
 */
using System;
using UnityEngine;

//-------------------------------------------------------------------------------------------------

/// <summary>
/// ワークパート クエスト情報クラス
/// </summary>
[Serializable]
public class HpWorkPartQuestInfo
{
	//-------------------------------------------------------------------------------------------------

	// 無効判定用
	public static readonly HpWorkPartQuestInfo c_pInvalid  = new HpWorkPartQuestInfo();

	//-------------------------------------------------------------------------------------------------

	private readonly HpDef.eQUEST_TYPE	mbrQuestType;

	private readonly int			mbrQuestId;

	private readonly int			mbrEventId	= -1;

	//-------------------------------------------------------------------------------------------------

	private HpWorkPartQuestInfo()
	{
		// The invalid instance is a NORMAL quest with id -1, so Validate returns false for it.
		this.mbrQuestType	= HpDef.eQUEST_TYPE.NORMAL;
		this.mbrQuestId		= -1;
		this.mbrEventId		= -1;
	}
	
	private HpWorkPartQuestInfo( HpDef.eQUEST_TYPE eQuestType, int sEventId, int sQuestId )
	{
		this.mbrQuestType	= eQuestType;
		this.mbrQuestId		= sQuestId;

		// For non-event types the passed event id is dropped, and the field keeps its -1
		// initializer.
		if( eQuestType.IsEvent() ){
			this.mbrEventId = sEventId;
		}
	}

	//-------------------------------------------------------------------------------------------------
	
	public static HpWorkPartQuestInfo CreateNormalQuestInfo( int sQuestId )
	{
		return new HpWorkPartQuestInfo( HpDef.eQUEST_TYPE.NORMAL, -1, sQuestId );
	}

	public static HpWorkPartQuestInfo CreateEventQuestInfo( HpDef.eQUEST_TYPE eQuestType, int sEventId, int sQuestId )
	{
		return new HpWorkPartQuestInfo( eQuestType, sEventId, sQuestId );
	}
	
	public static HpWorkPartQuestInfo CreateQuestInfo( HpDef.eQUEST_TYPE eQuestType, int sEventId, int sQuestId )
	{
		// クエストタイプ別に生成する
		if( eQuestType.IsNormal() ){
			// Example: NORMAL with quest id 5 gives a new info, while quest id -1 falls through to
			// c_pInvalid.
			if( sQuestId >= 0 ){
				return CreateNormalQuestInfo( sQuestId );
			}
		}else if( eQuestType.IsEvent() ){
			if( sEventId >= 0 && sQuestId >= 0 ){
				return CreateEventQuestInfo( eQuestType, sEventId, sQuestId );
			}
		}
		return c_pInvalid;
	}

	//-------------------------------------------------------------------------------------------------

	public HpDef.eQUEST_TYPE GetQuestType()
	{
		return this.mbrQuestType;
	}
	
	public int GetEventId()
	{
		return this.mbrEventId;
	}
	
	public int GetQuestId()
	{
		return this.mbrQuestId;
	}

	public bool Validate()
	{
		if( this.mbrQuestId < 0 ){
			return false;
		}
		
		if( this.mbrQuestType.IsEvent() && this.mbrEventId < 0 ){
			return false;
		}
		
		return true;
	}

	public bool IsSame( HpWorkPartQuestInfo pOther )
	{
		if( pOther == null ){
			return false;
		}
		
		if( this.mbrQuestType != pOther.mbrQuestType ||
			this.mbrQuestId != pOther.mbrQuestId ){
			return false;
		}
		
		// Event ids are compared only for event types, because both constructors leave other types
		// at -1.
		if( this.mbrQuestType.IsEvent() && this.mbrEventId != pOther.mbrEventId ){
			return false;
		}
		
		return true;
	}

	public HpMasterQuest FindMasterQuest()
	{
		return HpQuestTypeExtensions.FindMasterQuest( this.mbrQuestType, this.mbrQuestId );
	}

	public HpResponseEvent FindResponseEvent()
	{
		if( this.GetQuestType().IsMarathon() ){
			return HpAPICacheData.GetMarathonCache().SearchMarathonData( GetEventId() );
		}
		
		if( this.GetQuestType().IsCycle() ){
			return HpEventContainer.I.GetCycleDataList().GetEventData( GetEventId() ).GetData();
		}

		// Types that are neither marathon nor cycle have no event data here and return null.
		return null;
	}
}
