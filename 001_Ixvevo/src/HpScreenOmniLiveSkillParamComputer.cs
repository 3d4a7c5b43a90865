/*
 * Turns card performances into lists of OmniRhythmSkillParam. The constructor stores the deck,
 * motivation map, live type and event id, and resolves the kizuna coefficient for the given level.
 * Each effect of a card's solo or SP performance is valued by HpDef.CalculationPerformanceScore.
 * Deck cards use their own motivation and get a kizuna-scaled copy of the value. A guest card uses
 * zero motivation against the deck plus itself, and its multi-target effects are scaled by
 * 0.8333333.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HpScreenOmniLiveSkillParamComputer
{
  private int mbrEventId = -1;
  private HpUserDeck mbrUserDeck;
  private Dictionary<int, float> mbrMotivationDict;
  private HpMasterCharacterFriendships mbrOccurredKizunaPerf;
  private int mbrOccurredKizunaLevel;
  /// <summary>
  /// Stays 0 unless a coefficient row for the level is found, in which case kizuna values come out
  /// as 0.
  /// </summary>
  private float mbrKizunaCoefficient;
  private HpDef.eLIVE_TYPE mbrLiveType;

  public HpScreenOmniLiveSkillParamComputer(HpUserDeck pUserDeck, Dictionary<int, float> pMotivationDic, HpMasterCharacterFriendships pKizuna = null, int sKizunaLevel = 0, HpDef.eLIVE_TYPE eLive = HpDef.eLIVE_TYPE.STANDARD, int sEventId = -1)
  {
    this.mbrUserDeck = pUserDeck;
    this.mbrMotivationDict = pMotivationDic;
    this.mbrLiveType = eLive;
    this.SetKizuna(pKizuna, sKizunaLevel);
    this.SetEventId(sEventId);
  }

  public void SetKizuna(HpMasterCharacterFriendships pKizuna, int sKizunaLevel)
  {
    this.mbrOccurredKizunaPerf = pKizuna;
    this.mbrOccurredKizunaLevel = sKizunaLevel;
    // With a null row or no matching level, the coefficient keeps its current value. A null row
    // also makes IsKizunaCard return false.
    if (this.mbrOccurredKizunaPerf == null)
      return;
    Dictionary<int, HpMasterCharacterFriendshipPerformanceCoefficient>.ValueCollection values = HpMasterManager.GetMasterDataCharacterFriendshipPerformanceCoefficients().Values;
    HpMasterCharacterFriendshipPerformanceCoefficient performanceCoefficient = values.FirstOrDefault<HpMasterCharacterFriendshipPerformanceCoefficient>((Func<HpMasterCharacterFriendshipPerformanceCoefficient, bool>) (pLevel => pLevel.level == this.mbrOccurredKizunaLevel));
    if (performanceCoefficient == null)
      return;
    this.mbrKizunaCoefficient = performanceCoefficient.coefficient;
  }

  public void SetEventId(int sEventId)
  {
    this.mbrEventId = sEventId;
  }

  public HpMasterPerformance FindPerformance(HpUserCard pCard, HpScreenOmniLiveSkillParamComputer.ePERFORMANCE_CLASS ePerfClass)
  {
    // For an unknown class the id is -1, which is passed on to SearchPerformance.
    int masterPerformanceId = this.GetMasterPerformanceId(pCard, ePerfClass);
    return HpDef.SearchPerformance(masterPerformanceId);
  }

  public List<OmniRhythmSkillParam> ComputePerfomanceSkillParam(HpUserCard pCard, HpScreenOmniLiveSkillParamComputer.ePERFORMANCE_CLASS ePerfClass)
  {
    HpMasterPerformance performance = this.FindPerformance(pCard, ePerfClass);
    List<OmniRhythmSkillParam> rhythmSkillParamList = new List<OmniRhythmSkillParam>();
    // No performance gives an empty list, which callers detect through Count.
    if (performance != null)
    {
      List<HpMasterPerformanceEffect> performanceEffects = performance.FindPerformanceEffects();
      // The card's id must be in the motivation map, or the indexer throws.
      float motivation = this.mbrMotivationDict[pCard.cardId];
      HpUserCard[] cards = this.mbrUserDeck.GetCards();
      for (int index = 0; index < performanceEffects.Count; ++index)
      {
        HpMasterPerformanceEffect pPerfEffect = performanceEffects[index];
        OmniRhythmSkillParam srcParam = this.ComputeSkillParamInternal(pCard, pPerfEffect, motivation, cards);
        if (this.IsKizunaCard(pCard))
          srcParam.sAddValueKizuna = (HpSecureInt) Mathf.CeilToInt((float) srcParam.sAddValue * this.mbrKizunaCoefficient);
        rhythmSkillParamList.Add(srcParam);
      }
    }
    return rhythmSkillParamList;
  }

  public List<OmniRhythmSkillParam> ComputeGuestPerfomanceSkillParam(HpUserCard pGuestCard, HpScreenOmniLiveSkillParamComputer.ePERFORMANCE_CLASS ePerfClass)
  {
    HpMasterPerformance performance = this.FindPerformance(pGuestCard, ePerfClass);
    List<OmniRhythmSkillParam> rhythmSkillParamList = new List<OmniRhythmSkillParam>();
    if (performance != null)
    {
      List<HpMasterPerformanceEffect> performanceEffects = performance.FindPerformanceEffects();
      // The array has one slot more than the deck, and the guest takes the last slot; a five-card
      // deck gives length 6 with the guest at index 5.
      HpUserCard[] pAffectCards = new HpUserCard[this.mbrUserDeck.GetCardsCount() + 1];
      for (int index = 0; index < this.mbrUserDeck.GetCardsCount(); ++index)
        pAffectCards[index] = this.mbrUserDeck.GetCard(index);
      pAffectCards[pAffectCards.Length - 1] = pGuestCard;
      for (int index = 0; index < performanceEffects.Count; ++index)
      {
        HpMasterPerformanceEffect pPerfEffect = performanceEffects[index];
        OmniRhythmSkillParam params2 = this.ComputeSkillParamInternal(pGuestCard, pPerfEffect, 0.0f, pAffectCards);
        if (HpDef.IsPerformanceEffectMultipleTarget(pPerfEffect))
          params2.sAddValue = (HpSecureInt) (int) ((float) params2.sAddValue * 0.8333333f);
        rhythmSkillParamList.Add(params2);
      }
    }
    return rhythmSkillParamList;
  }

  private int GetMasterPerformanceId(HpUserCard pCard, HpScreenOmniLiveSkillParamComputer.ePERFORMANCE_CLASS ePerfClass)
  {
    HpMasterCard masterCard = pCard.GetMasterCard();
    switch (ePerfClass)
    {
      case HpScreenOmniLiveSkillParamComputer.ePERFORMANCE_CLASS.SOLO:
        return masterCard.soloPerformanceId;
      case HpScreenOmniLiveSkillParamComputer.ePERFORMANCE_CLASS.SP:
        return masterCard.spPerformanceId;
      default:
        return -1;
    }
  }

  private OmniRhythmSkillParam.eSKILL_TYPE ConvertPerformanceTypeToSkillType(HpDef.ePERFORMANCE_TYPE ePerfType)
  {
    switch (ePerfType)
    {
      case HpDef.ePERFORMANCE_TYPE.SCORE_UP:
      case HpDef.ePERFORMANCE_TYPE.SCORE_UP_BY_PARAM:
        return OmniRhythmSkillParam.eSKILL_TYPE.SKILL_ADD_SCORE;
      case HpDef.ePERFORMANCE_TYPE.VOLTAGE_UP:
        return OmniRhythmSkillParam.eSKILL_TYPE.SKILL_ADD_VOLTAGE;
      // Any other performance type is treated as a score skill.
      default:
        return OmniRhythmSkillParam.eSKILL_TYPE.SKILL_ADD_SCORE;
    }
  }

  private bool IsKizunaCard(HpUserCard pCard)
  {
    if (this.mbrOccurredKizunaPerf == null)
      return false;
    // A card counts as a kizuna card when its character has a kizuna index other than -1.
    return this.mbrOccurredKizunaPerf.GetKizunaIndexInLive(pCard.GetMasterCard().characterId) != -1;
  }

  private OmniRhythmSkillParam ComputeSkillParamInternal(HpUserCard pCard, HpMasterPerformanceEffect pPerfEffect, float fMotivation, HpUserCard[] pAffectCards)
  {
    // The skill type comes from the effect's type string. The value is computed from the effect
    // key, the card, the affected cards, motivation, live type and event id.
    HpDef.ePERFORMANCE_TYPE performanceEffectTypeEnum = HpDef.GetPerformanceEffectTypeEnum(pPerfEffect.type);
    return new OmniRhythmSkillParam()
    {
      eSkillType = this.ConvertPerformanceTypeToSkillType(performanceEffectTypeEnum),
      sAddValue = (HpSecureInt) HpDef.CalculationPerformanceScore((int) pPerfEffect.keyId, pCard, pAffectCards, fMotivation, this.mbrLiveType, this.mbrEventId)
    };
  }

  public enum ePERFORMANCE_CLASS
  {
    SOLO,
    SP,
  }
}
