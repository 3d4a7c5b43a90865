/*
 * Describes which quest and deck a work session runs with, and turns that into master-data lookups
 * and server requests. Create fills it from quest info; when the quest has a pre-work drama, it
 * also adds a scene parameter that returns to the work screen. Validate checks the quest and that
 * the deck exists for the quest type. Master quest and user deck lookups are kept in private
 * fields and reused by later calls.
 */
using System;
using System.Linq;
using System.Collections.Generic;

[Serializable]
public class HpWorkPartInputParam
{
	public ulong	deckId;
	public HpCharagekiInputParam	charagekiParam;
	public List<int>	clearedMissionIdsCondition;
	public HpDef.eQUEST_TYPE	questType;
	/// <summary>
	/// Set by FindMastereQuest; MakeWorks and FindMasterQuestMotivation fill it only while it is
	/// still null.
	/// </summary>
	private HpMasterQuest	mbrMstQuest;
	private HpUserDeck	mbrUserDeck;
	
	/// <summary>
	/// -1 means unset; Create writes eventId only for event quest types.
	/// </summary>
	public int	eventId = -1;
	public int	questId = -1;
	
	public static HpWorkPartInputParam Create(HpWorkPartQuestInfo pQuestInfo, ulong uDeckId)
	{
		HpWorkPartInputParam param = new HpWorkPartInputParam();
		param.deckId = uDeckId;
		param.questType = pQuestInfo.GetQuestType();
		param.questId = pQuestInfo.GetQuestId();
		if (HpQuestTypeExtensions.IsEvent(param.questType))
		{
			param.eventId = pQuestInfo.GetEventId();
		}
		HpCharagekiInputParam charagekiParam = null;
		HpDef.eCHARAGEKI charagekiType = HpQuestTypeExtensions.GetCharagekiTypeBefore(param.questType);
		// -1 is the not-found result, so a quest without a drama leaves charagekiParam null.
		int dramaId = HpDef.FindDramaIdByQuestId(charagekiType, param.questId, -1);
		if (dramaId != -1)
		{
			charagekiParam = new HpCharagekiInputParam();
			charagekiParam.charagekiType = HpScreenCharageki.eCHARAGEKITYPE.DRAMA_ID;
			charagekiParam.characterId = -1;
			charagekiParam.dramaId = dramaId;
			charagekiParam.nextScreen = HpDef.eSCREENPATHTYPE.WORK;
			charagekiParam.hasVoice = HpMasterManager.GetMasterData<HpMasterDrama>()[dramaId].HasVoice();
			charagekiParam.breaktimeInfo = null;
			charagekiParam.disableSkipButton = false;
			param.charagekiParam = charagekiParam;
		}
		return param;
	}
	
	public Boolean Validate()
	{
		HpWorkPartQuestInfo questInfo = MakeQuestInfo();
		if (questInfo == null || !questInfo.Validate())
		{
			return false;
		}
		List<HpUserDeck> userDecks = HpQuestTypeExtensions.GetUserDecks(questType);
		int deckIndex = FindUserDeckIndex();
		// A deck id missing from the quest type's deck list gives index -1 and fails here.
		if (deckIndex < 0 || userDecks == null)
		{
			return false;
		}
		if (deckIndex >= userDecks.Count)
		{
			return false;
		}
		return true;
	}
	
	public Boolean IsSameQuest(HpWorkPartInputParam pOther)
	{
		if (pOther == null)
		{
			return false;
		}
		if (deckId != pOther.deckId)
		{
			return false;
		}
		if (!MakeQuestInfo().IsSame(pOther.MakeQuestInfo()))
		{
			return false;
		}
		return true;
	}
	
	public HpWorkPartQuestInfo MakeQuestInfo()
	{
		return HpWorkPartQuestInfo.CreateQuestInfo(questType, eventId, questId);
	}
	
	public Boolean IsNormal()
	{
		return HpQuestTypeExtensions.IsNormal(questType);
	}
	
	public Boolean IsMarathon()
	{
		return HpQuestTypeExtensions.IsMarathon(questType);
	}
	
	public Boolean IsCycle()
	{
		return HpQuestTypeExtensions.IsCycle(questType);
	}
	
	public Boolean IsEvent()
	{
		return HpQuestTypeExtensions.IsEvent(questType);
	}
	
	/// <summary>
	/// Reads FindUserDeck().id, so the deck must exist for the quest type, which a true Validate
	/// result ensures.
	/// </summary>
	public HpRequestWorkStart CreateStartRequest()
	{
		HpRequestWorkStart request = new HpRequestWorkStart();
		if (IsEvent())
		{
			request.eventId = eventId;
		}
		request.questId = questId;
		request.deckId = FindUserDeck().id;
		// Tutorial takes precedence: it sends a fixed status and no coefficient id, even for
		// normal quests.
		if (HpTutorialManager.IsInTutorial())
		{
			request.status = 8;
		}
		else if (IsNormal())
		{
			request.questCoefficientId = HpAPICacheData.GetQuestCoefficientsCache().GetCurrentCoefficientId();
		}
		return request;
	}
	
	public HpRequestWorkConfirm CreateConfirmRequest()
	{
		HpRequestWorkConfirm request = new HpRequestWorkConfirm();
		if (IsEvent())
		{
			request.eventId = eventId;
		}
		return request;
	}
	
	public HpMasterQuest FindMastereQuest()
	{
		// Always looks the quest up again and overwrites the stored value, unlike the callers that
		// only fill it when null.
		mbrMstQuest = MakeQuestInfo().FindMasterQuest();
		return mbrMstQuest;
	}
	
	public HpMasterQuestWork[] MakeMasterQuestWorks()
	{
		return MakeWorks();
	}
	
	public HpMasterQuestMotivaion FindMasterQuestMotivation()
	{
		if (mbrMstQuest == null)
		{
			mbrMstQuest = FindMastereQuest();
		}
		int motivationId = mbrMstQuest.motivationId;
		return HpQuestTypeExtensions.FindMasterQuestMotivation(questType, motivationId);
	}
	
	public HpUserDeck FindUserDeck()
	{
		// Only a match is stored; a missing deck returns null, and the next call searches again.
		if (mbrUserDeck == null)
		{
			List<HpUserDeck> userDecks = HpQuestTypeExtensions.GetUserDecks(questType);
			if (userDecks == null)
			{
				return null;
			}
			for (int i = 0; i < userDecks.Count; i++)
			{
				if (userDecks[i].id == deckId)
				{
					mbrUserDeck = userDecks[i];
					break;
				}
			}
		}
		return mbrUserDeck;
	}
	
	public Int32 FindUserDeckIndex()
	{
		List<HpUserDeck> userDecks = HpQuestTypeExtensions.GetUserDecks(questType);
		if (userDecks == null)
		{
			return -1;
		}
		for (int i = 0; i < userDecks.Count; i++)
		{
			if (userDecks[i].id == deckId)
			{
				return i;
			}
		}
		return -1;
	}
	
	private HpMasterQuestWork[] MakeWorks()
	{
		if (mbrMstQuest == null)
		{
			mbrMstQuest = FindMastereQuest();
		}
		// Keeps the quest type's work entries in the master quest's work group, ordered by
		// ascending workType.
		return HpQuestTypeExtensions.GetMasterQuestWorks(questType)
			.Where(pMstWork => pMstWork.workGroupId == mbrMstQuest.workGroupId)
			.OrderBy(pMstWork => pMstWork.workType)
			.ToArray();
	}
}
