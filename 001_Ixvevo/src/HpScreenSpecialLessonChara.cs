/*
 * Drives the small character shown on the special lesson screen. Initialize destroys any character
 * already loaded, together with its shadow, and loads a new one asynchronously for the given
 * character id. The public play methods turn lesson situations into lesson-level animation kinds,
 * then look up the matching character animation in a dictionary. They do nothing while this object
 * is inactive, and PlayCharaAnim also does nothing while HpScreenSpecialLesson.I is null. Update
 * forwards each frame to the character's MainUpdate once one is loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HpScreenSpecialLessonChara
	: MonoBehaviour
{
	/// <summary>
	/// SPレッスンアニメ種別
	/// </summary>
	public enum eSP_LESSON_ANIM_TYPE
	{
		IDLE2,
		IDLE_SPEAK,
		VOCAL_LESSON,
		DANCE_LESSON,
		VISUAL_LESSON,
		NORMAL_LESSON_END
		 , KIZUNA_LESSON_END
	}
	/// <summary>
	/// Lists all seven animation kinds, so a lookup with any enum value finds an entry.
	/// </summary>
	private readonly Dictionary<eSP_LESSON_ANIM_TYPE, eCHIBICHARA_ANIM> s_CHARA_ANIM_DICT
		= new Dictionary<eSP_LESSON_ANIM_TYPE, eCHIBICHARA_ANIM>()
	{
		{ eSP_LESSON_ANIM_TYPE.IDLE2, eCHIBICHARA_ANIM.IDLE2 },
		{ eSP_LESSON_ANIM_TYPE.IDLE_SPEAK, eCHIBICHARA_ANIM.IDLE1_SPEAK },
		{ eSP_LESSON_ANIM_TYPE.VOCAL_LESSON, eCHIBICHARA_ANIM.DANCE_SONG },
		{ eSP_LESSON_ANIM_TYPE.DANCE_LESSON, eCHIBICHARA_ANIM.DANCE },
		{ eSP_LESSON_ANIM_TYPE.VISUAL_LESSON, eCHIBICHARA_ANIM.POSE },
		{ eSP_LESSON_ANIM_TYPE.NORMAL_LESSON_END, eCHIBICHARA_ANIM.BIG_JUMP },
		{ eSP_LESSON_ANIM_TYPE.KIZUNA_LESSON_END, eCHIBICHARA_ANIM.BANZAI_JUMP },
	};

	// ==================================================
	// Public Method(Unity)
	// ==================================================

	[SerializeField]
	public GameObject chibiCharaParent;

	// ==================================================
	// private Field
	// ==================================================
	private HpChibiChara mbrChibiChara;
	/// <summary>
	/// Stays at -1 until Initialize stores a character id.
	/// </summary>
	private int mbrCharacterId = -1;

	/// <summary>
	/// ちびキャラを表示
	/// </summary>
	public void Initialize(int sCharacterId, System.Action pCallback)
	{
		// 既にLoad済みなら破棄
		if (mbrChibiChara != null)
		{
			// The shadow is destroyed separately because it lives on its own object.
			HpChibiCharaShadow shadow = mbrChibiChara.GetShadow();
			if (shadow != null)
			{
				Destroy(shadow.gameObject);
			}
			Destroy(mbrChibiChara.gameObject);
		}

		mbrCharacterId = sCharacterId;
		HpMasterCharacter characterData = HpDef.GetMasterCharacterByMasterCharacterId(mbrCharacterId);
		// mbrChibiChara is set only when the load callback runs, so callers should wait for
		// pCallback before playing animations or calling SetEnabled.
		HpChibiChara.Load(chibiCharaParent, characterData,
						(HpChibiChara pChibiChara) =>
						{
							mbrChibiChara = pChibiChara;
							if (pCallback != null) {
								pCallback();
							}
						});
	}

	/// <summary>
	/// ちびキャラを非表示にする
	/// </summary>
	public void HideChibiChara()
	{
		// Deactivates this whole object, which makes every play method return early and stops
		// Update.
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// IDLEアニメ開始
	/// </summary>
	public void PlayIdleAnim()
	{
		if (!this.gameObject.activeSelf)
		{
			return;
		}
		PlayCharaAnim(eSP_LESSON_ANIM_TYPE.IDLE2);
	}

	/// <summary>
	/// IDLE発言アニメ開始
	/// </summary>
	public void PlaySpeakIdleAnim()
	{
		if (!this.gameObject.activeSelf)
		{
			return;
		}
		PlayCharaAnim(eSP_LESSON_ANIM_TYPE.IDLE_SPEAK);
	}

	/// <summary>
	/// レッスンアニメを開始させる
	/// </summary>
	public void PlayLessonAnim(HpDef.eSP_LESSON_TYPE eLessonType, System.Action cbAnimEnd = null)
	{
		if (!this.gameObject.activeSelf)
		{
			return;
		}

		// コルーチン開放
		HpWait.StopAll();

		// Any lesson type not listed below falls back to the vocal animation.
		eSP_LESSON_ANIM_TYPE charaAnimType = eSP_LESSON_ANIM_TYPE.VOCAL_LESSON;
		switch (eLessonType)
		{
			case HpDef.eSP_LESSON_TYPE.VOCAL:
				charaAnimType = eSP_LESSON_ANIM_TYPE.VOCAL_LESSON;
				break;
			case HpDef.eSP_LESSON_TYPE.DANCE:
				charaAnimType = eSP_LESSON_ANIM_TYPE.DANCE_LESSON;
				break;
			case HpDef.eSP_LESSON_TYPE.VISUAL:
				charaAnimType = eSP_LESSON_ANIM_TYPE.VISUAL_LESSON;
				break;
		}
		// Plays once instead of the default loop, passing cbAnimEnd on to the character.
		PlayCharaAnim(charaAnimType, cbAnimEnd, WrapMode.Once);
	}

	/// <summary>
	/// レッスン終了アニメを開始させる
	/// </summary>
	public void PlayLessonEndAnim(bool bIsKizuna)
	{
		if (!this.gameObject.activeSelf)
		{
			return;
		}

		// For example, bIsKizuna true plays the banzai jump, and false plays the big jump.
		eSP_LESSON_ANIM_TYPE charaAnimType = eSP_LESSON_ANIM_TYPE.NORMAL_LESSON_END;
		if (bIsKizuna)
		{
			charaAnimType = eSP_LESSON_ANIM_TYPE.KIZUNA_LESSON_END;
		}
		PlayCharaAnim(charaAnimType);
	}

	public void Update()
	{
		if (mbrChibiChara != null)
		{
			mbrChibiChara.MainUpdate();
		}
	}

	public void SetEnabled(bool bEnabled)
	{
		// Needs a loaded character; calling before Initialize's callback leaves mbrChibiChara
		// null.
		mbrChibiChara.SetAnimEnabled(bEnabled);
	}

	private void PlayCharaAnim(eSP_LESSON_ANIM_TYPE eSpLessonAnimType, System.Action cbAnimEnd = null, WrapMode pAnimMode = WrapMode.Loop)
	{
		// Without the lesson screen instance, no animation is started and cbAnimEnd is never
		// called.
		if (HpScreenSpecialLesson.I == null)
		{
			return;
		}

		eCHIBICHARA_ANIM animIdx = s_CHARA_ANIM_DICT[eSpLessonAnimType];
		mbrChibiChara.Play(animIdx, cbAnimEnd, pAnimMode);
	}
}
