/*
 * Plays the opening animation of a stage. LoadResource, called during screen loading, records the
 * stage level and loads the focus card's standing sprite, then calls cbSuccess. Start later writes
 * the level into two labels before running the base start. IsEndAnimation reports whether the
 * touch object has been activated.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

public class HpEventStageOpeningEffect : HpAnimSkipController
{

	public Image					idolImage;
	public TextMeshProUGUI			V_LEVEL;
	public TextMeshProUGUI			V_LEVEL_SHADOW;
	public HpDef.eEVENT_STAGE_TYPE	stageType;
	public GameObject				touchObject;

	private int				mbrStageLevel;
	
	private void Start()
	{
		ErrorCheck();

		string lvStr = HpLocalizeManager.GetMessage("common/lv").message;
		// mbrStageLevel comes from LoadResource, so that call must happen before Start. Otherwise
		// the label shows the prefix followed by 0.
		V_LEVEL.text = lvStr + mbrStageLevel;
		V_LEVEL_SHADOW.text = lvStr + mbrStageLevel;

		base.Start();

	}
	
	public void LoadResource(Action cbSuccess,HpChallengeStageDataSet pStageDataSet)
	{
		HpMasterCardCostume masterCardCostume = null;
		// For EVENT_STAGE no costume is chosen and the level stays 0, so loading continues
		// without a sprite.
		if ( stageType != HpDef.eEVENT_STAGE_TYPE.EVENT_STAGE )
		{
			mbrStageLevel    = pStageDataSet.stageData.stage.level;
			masterCardCostume = pStageDataSet.GetLevelFocusCardCostume();
		}

		if ( masterCardCostume == null )
		{
			cbSuccess();
			return;
		}

		// cbSuccess runs inside the sprite callback, so loading continues only after the sprite
		// has arrived and been applied.
		masterCardCostume.GetSpriteStanding(pSprite =>
		{
			if ( idolImage != null )
			{
				idolImage.sprite			= pSprite;
				idolImage.SetNativeSize();
				cbSuccess();
			}
		});
	}
	
	public bool IsEndAnimation()
	{
		// Uses the touch object's own active flag to mark the end of the animation.
		return touchObject.activeSelf;
	}
	
	private void ErrorCheck()
	{
	}
}
