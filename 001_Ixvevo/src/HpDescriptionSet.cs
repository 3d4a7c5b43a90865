using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 説明画像と説明文のセット.
/// One page of the image description dialog: a sprite loaded from the description master's image
/// path and its text. The owner releases the sprite with DestroySprite.
/// </summary>
public class HpDescriptionSet
{
	/// <summary>
	/// 説明の種類. Each maps to the eventType string of the description master.
	/// </summary>
	public enum eDESCRIPTION_TYPE
	{
		GASHA = 0,
		OUTWORK,
		WORK,
		MARATHON_WORK,
		CYCLE_WORK,
		LESSON,
		SP_LESSON,
		SAIKO_LIVE,
		DECK_EDIT,
		BEGINNER_MISSION,
		MARATHON_TOP,
		MARATHON_CHALLENGE_STAGE,
		MARATHON_ENCORE_STAGE,
		CYCLE_TOP,
		CYCLE_CHALLENGE_STAGE,
		CYCLE_ENCORE_STAGE,
	}

	private static readonly Dictionary<eDESCRIPTION_TYPE, string> c_EVENT_TYPE_NAMES = new Dictionary<eDESCRIPTION_TYPE, string>()
	{
		{ eDESCRIPTION_TYPE.GASHA,						"Gasha" },
		{ eDESCRIPTION_TYPE.OUTWORK,					"Outwork" },
		{ eDESCRIPTION_TYPE.WORK,						"Work" },
		{ eDESCRIPTION_TYPE.MARATHON_WORK,				"Marathon::Work" },
		{ eDESCRIPTION_TYPE.CYCLE_WORK,					"Cycle::Work" },
		{ eDESCRIPTION_TYPE.LESSON,						"Lesson" },
		{ eDESCRIPTION_TYPE.SP_LESSON,					"SpecialLesson" },
		{ eDESCRIPTION_TYPE.SAIKO_LIVE,					"SaikoLive" },
		{ eDESCRIPTION_TYPE.DECK_EDIT,					"DeckEdit" },
		{ eDESCRIPTION_TYPE.BEGINNER_MISSION,			"BeginnerMission" },
		{ eDESCRIPTION_TYPE.MARATHON_TOP,				"Marathon::Top" },
		{ eDESCRIPTION_TYPE.MARATHON_CHALLENGE_STAGE,	"Marathon::ChallengeStage" },
		{ eDESCRIPTION_TYPE.MARATHON_ENCORE_STAGE,		"Marathon::EncoreStage" },
		{ eDESCRIPTION_TYPE.CYCLE_TOP,					"Cycle::Top" },
		{ eDESCRIPTION_TYPE.CYCLE_CHALLENGE_STAGE,		"Cycle::ChallengeStage" },
		{ eDESCRIPTION_TYPE.CYCLE_ENCORE_STAGE,			"Cycle::EncoreStage" },
	};

	public Sprite	sprite;
	public string	description;

	public HpDescriptionSet(Sprite pSprite, string pDescription)
	{
		this.sprite			= pSprite;
		this.description	= pDescription;
	}

	/// <summary>
	/// スプライトを破棄する. The texture goes with it; calling it again does nothing.
	/// </summary>
	public void DestroySprite()
	{
		if (this.sprite == null)
		{
			return;
		}
		Texture2D lTexture = this.sprite.texture;
		UnityEngine.Object.Destroy(this.sprite);
		if (lTexture != null)
		{
			UnityEngine.Object.Destroy(lTexture);
		}
		this.sprite = null;
	}

	public static string ConvertDiscriptionTypeToString(eDESCRIPTION_TYPE eType)
	{
		string lName;
		return c_EVENT_TYPE_NAMES.TryGetValue(eType, out lName) ? lName : string.Empty;
	}

	public static void CreateList(eDESCRIPTION_TYPE eType, Action<List<HpDescriptionSet>> cbOnCreated)
	{
		CreateList(eType, 0, cbOnCreated);
	}

	/// <summary>
	/// 説明リストを作成する. The descriptions of this type and event id are taken in keyId order,
	/// their sprites requested together, and the callback gets one set per description.
	/// </summary>
	public static void CreateList(eDESCRIPTION_TYPE eType, int sEventId, Action<List<HpDescriptionSet>> cbOnCreated)
	{
		CreateList(ConvertDiscriptionTypeToString(eType), sEventId, cbOnCreated);
	}

	public static void CreateList(string pEventType, int sEventId, Action<List<HpDescriptionSet>> cbOnCreated)
	{
		List<HpMasterDescriptions> lDescriptions = FindDescriptions(pEventType, sEventId);
		List<string> lSpritePaths = lDescriptions.Select(pDesc => pDesc.imagePath).ToList();

		HpSpriteManager.RequestSprites(lSpritePaths, (pSprites) =>
		{
			List<HpDescriptionSet> lResult = new List<HpDescriptionSet>();
			for (int i = 0; i < lDescriptions.Count; i++)
			{
				Sprite lSprite = (pSprites != null && i < pSprites.Count) ? pSprites[i] : null;
				lResult.Add(new HpDescriptionSet(lSprite, lDescriptions[i].description));
			}
			if (cbOnCreated != null)
			{
				cbOnCreated(lResult);
			}
		});
	}

	/// <summary>
	/// 説明マスターから該当する説明を keyId 順で取得.
	/// </summary>
	public static List<HpMasterDescriptions> FindDescriptions(string pEventType, int sEventId)
	{
		List<HpMasterDescriptions> lDescriptions;
		HpDef.GetDescriptionSpriteUrls(out lDescriptions, pEventType, sEventId);
		return lDescriptions.OrderBy(pDesc => pDesc.keyId).ToList();
	}
}
