/*
 * Drives the stage opening animation. LoadResource picks a focus card costume: for event stages it
 * is a random changed focus card of the current marathon, and for other stages a lookup by level
 * and stage type. It loads that costume's standing sprite into idolImage, calls cbSuccess, and
 * records the stage level. Start later writes the localized level prefix plus that level into both
 * level texts. IsEndAnimation treats an active touchObject as the end of the animation.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using TMPro;

public class HpMarathonStageOpeningEffect : HpAnimSkipController
{
    public Image idolImage;
    public TextMeshProUGUI V_LEVEL;
    public TextMeshProUGUI V_LEVEL_SHADOW;

    public HpDef.eEVENT_STAGE_TYPE stageType;

    public GameObject touchObject;

    /// <summary>
    /// Set by LoadResource and read in Start, so LoadResource must run first.
    /// </summary>
    private int mbrStageLevel;

    private void Start()
    {
        ErrorCheck();

        var text = HpLocalizeManager.GetMessage("common/lv").message;

        V_LEVEL.text = text + mbrStageLevel;
        V_LEVEL_SHADOW.text = text + mbrStageLevel;

        base.Start();
    }

    public void LoadResource(Action cbSuccess, int sStageLevel)
    {
        int marathonId = HpScreenMarathonEvent.GetMarathonsId();

        HpMasterCardCostume cardCostume = null;

        if (stageType == HpDef.eEVENT_STAGE_TYPE.EVENT_STAGE)
        {
            List<HpMasterMarathonFocusCard> focusCardList =
                            HpMasterManager.GetMasterData<HpMasterMarathonFocusCard>()
                            .Where(pData => { return pData.Value.marathonId == marathonId && pData.Value.IsChanged(); })
                            .Select(pData => { return pData.Value; })
                            .ToList();
            
            // The integer Random.Range excludes its maximum, so this picks an index from 0 to
            // Count-1. An empty list makes the index out of range.
            HpMasterMarathonFocusCard focusCardMaster = focusCardList[UnityEngine.Random.Range(0, focusCardList.Count)];
            HpMasterCard cardMaster = HpDef.GetMasterCardByCardID(focusCardMaster.cardId);

            cardCostume = HpDef.GetCardCostumeFromMasterCard(cardMaster, focusCardMaster.GetChengeState());
           
        }
        else
        {
            cardCostume =
                HpDef.GetMarathonLevelFocusCardCostume(
                                      marathonId,
                                      HpScreenMarathonEvent.GetMarathonDetail().marathon.focusCardLevelSetId,
                                      sStageLevel,
                                      stageType
                                      );
        }

        // cbSuccess is called only from inside this callback and only when idolImage is assigned.
        cardCostume.GetSpriteStanding((pSprite) => {
            if (idolImage != null)
            {
                idolImage.sprite = pSprite;
                idolImage.SetNativeSize();

                cbSuccess();
            }
        });

        // Assigned after the sprite request starts; Start reads it, so this must happen before
        // Start.
        mbrStageLevel = sStageLevel;
    }

    
    public bool IsEndAnimation()
    {
        return touchObject.activeSelf;
    }

    private void ErrorCheck()
    {

    }
}
