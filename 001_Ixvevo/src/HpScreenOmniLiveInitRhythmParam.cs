/*
 * Builds the OmniRhythmParam for a rhythm live from master data, live settings, the deck and its
 * motivation map, the kizuna performance, an optional guest card and the song's asset bundle. It
 * fills the intro and alarm timings first. Only when song timing and a matching difficulty row
 * both exist does it copy judge windows, voltage gains, rank thresholds and settings, and build
 * one card entry per deck card. Skill values come from one HpScreenOmniLiveSkillParamComputer made
 * per call. Audio, chart and lyrics come from the bundle last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HpScreenOmniLiveInitRhythmParam
{
  /// <summary>
  /// Keys into the master const table. When a key is absent, GetConfigValue hands back the field's
  /// current value, so the OmniRhythmParam default stays.
  /// </summary>
  private const string c_KEY_ALARM_CHECK_INTERVAL = "interval_seconds_for_alarm_check";
  private const string c_KEY_ALARM_CHECK_THRESHOLD = "threshold_seconds_for_alarm_check";

  public static OmniRhythmParam BindRhythmParam(HpDef.eLIVE_TYPE eLiveType, HpLocalDataLiveSetting pLiveSetting, AssetBundle pAssetBundle, HpUserDeck pUserDeck, Dictionary<int, float> pMotivationDic, int sKizunaPerformId, int sKizunaLevel, int sMusicId, OrDef.eDIFFICULTY eDifficulty, int sRankBMinScore, int sRankAMinScore, int sRankSMinScore, int sRankSsMinScore, int sBaseScore, HpUserCard pGuestCard, bool bIsFriend, System.Action cbOnExit, OmniLiveParam_Intro pInfoIntro = null, OtAssetBundleIntro pOtAssetBundleIntro = null, int sEventId = 0, bool bMovieMode = false, bool bShowLyrics = false)
  {
    OmniRhythmParam omniRhythmParam = new OmniRhythmParam();
    omniRhythmParam.bMovieMode = bMovieMode;
    omniRhythmParam.bShowLyrics = bShowLyrics;
    // The intro is set up only when both the text info and the intro bundle are given; otherwise
    // pIntroObj and the intro times stay at their defaults.
    if (pInfoIntro != null && pOtAssetBundleIntro != null)
    {
      omniRhythmParam.pIntroObj = pOtAssetBundleIntro.prefabIntro;
      OlObjectIntro component1 = omniRhythmParam.pIntroObj.GetComponent<OlObjectIntro>();
      // Without an OlObjectIntro component the texts are not filled, but the intro start and end
      // times are still set below.
      if ((UnityEngine.Object) null != (UnityEngine.Object) component1)
      {
        if ((UnityEngine.Object) null != (UnityEngine.Object) pInfoIntro.pFontOverride)
          component1.OverrideFont_ForAllUIText(pInfoIntro.pFontOverride);
        OlDef.SetStringToUIText(component1.V_TITLE, pInfoIntro.pSongTitle);
        OlDef.SetStringToUIText(component1.V_DESC, pInfoIntro.pSongDesc);
        OlDef.SetStringToUIText(component1.V_PRODUCER, pInfoIntro.pProducer);
      }
      omniRhythmParam.fIntroStartTime = pOtAssetBundleIntro.startTime;
      // The end time is start plus duration; a start of 2.0 with a duration of 5.5 ends at 7.5.
      omniRhythmParam.fIntroEndTime = pOtAssetBundleIntro.startTime + pOtAssetBundleIntro.duration;
      if (bMovieMode)
        OlObjectIntro.AdjustForMVMode(omniRhythmParam.pIntroObj);
    }
    HpDebugConfig hpDebugConfig = HpDebugConfig.LoadConfig();
    float vol;
    float se;
    float voice;
    // Only the SE and voice volumes are used below, and each one only as an on/off switch.
    HpUIAudioPlayer.GetVolume(out vol, out se, out voice, HpUIAudioPlayer.eVOLUME_TYPE.LIVE);
    Dictionary<int, HpMasterSongTiming> masterDataSongTiming = HpMasterManager.GetMasterDataSongTiming();
    Dictionary<int, HpMasterSongDifficulty> masterDataSongDifficulty = HpMasterManager.GetMasterDataSongDifficulty();
    // FirstOrDefault gives a null Value when no difficulty row matches this song and difficulty,
    // which the null check further down handles.
    KeyValuePair<int, HpMasterSongDifficulty> keyValuePair = masterDataSongDifficulty.FirstOrDefault<KeyValuePair<int, HpMasterSongDifficulty>>((Func<KeyValuePair<int, HpMasterSongDifficulty>, bool>) (e =>
    {
      // An entry matches only when both the song id and the difficulty number agree; the first
      // such entry in enumeration order wins.
      if (e.Value.songId == sMusicId)
        return e.Value.difficulty == (int) eDifficulty;
      return false;
    }));
    HpMasterSongDifficulty hpMasterSongDifficulty = keyValuePair.Value;
    Dictionary<int, HpMasterCharacterFriendships> friendshipsMasterData = HpMasterManager.GetMasterDataCharacterFriendships();
    HpMasterCharacterFriendships characterFriendships = (HpMasterCharacterFriendships) null;
    // If the id is not in the table, characterFriendships stays null. The skill computer then
    // applies no kizuna, and no card gets a kizuna index.
    friendshipsMasterData.TryGetValue(sKizunaPerformId, out characterFriendships);
    omniRhythmParam.fAlarmCheckIntervalTime = HpScreenOmniLiveInitRhythmParam.GetConfigValue(HpScreenOmniLiveInitRhythmParam.c_KEY_ALARM_CHECK_INTERVAL, omniRhythmParam.fAlarmCheckIntervalTime);
    omniRhythmParam.fAlarmCheckThresholdTime = HpScreenOmniLiveInitRhythmParam.GetConfigValue(HpScreenOmniLiveInitRhythmParam.c_KEY_ALARM_CHECK_THRESHOLD, omniRhythmParam.fAlarmCheckThresholdTime);
    // If timing or difficulty data is missing, everything below is skipped. The result then
    // carries only the movie, lyrics, intro and alarm values, with no judge windows, cards or
    // audio.
    if (masterDataSongTiming != null && masterDataSongDifficulty != null && masterDataSongTiming.ContainsKey(sMusicId) && hpMasterSongDifficulty != null)
    {
      HpMasterSongTiming hpMasterSongTiming = masterDataSongTiming[sMusicId];
      omniRhythmParam.fTraceLineLength = hpMasterSongDifficulty.traceLineLength;
      // The miss window is read from the judgeOk column, and the miss voltage below likewise comes
      // from the Ok fever columns.
      omniRhythmParam.sJudgeMiss = (HpSecureInt) hpMasterSongDifficulty.judgeOk;
      omniRhythmParam.sJudgeGood = (HpSecureInt) hpMasterSongDifficulty.judgeGood;
      omniRhythmParam.sJudgeGreat = (HpSecureInt) hpMasterSongDifficulty.judgeGreat;
      omniRhythmParam.sJudgePerfect = (HpSecureInt) hpMasterSongDifficulty.judgePerfect;
      omniRhythmParam.sJudgeMulTap = (HpSecureInt) hpMasterSongDifficulty.judgeMultTap;
      omniRhythmParam.sLiveType = (int) eLiveType;
      omniRhythmParam.sBaseScore = (HpSecureInt) sBaseScore;
      // Initial score and voltage start at zero; only a friend guest's performance can raise them.
      omniRhythmParam.sInitialScore = (HpSecureInt) 0;
      omniRhythmParam.sInitialVoltage = (HpSecureInt) 0;
      HpScreenOmniLiveSkillParamComputer paramComputer = new HpScreenOmniLiveSkillParamComputer(pUserDeck, pMotivationDic, characterFriendships, sKizunaLevel, eLiveType, sEventId);
      // A guest who is not a friend adds nothing. A friend's SP performance is used when the card
      // has one, otherwise its solo performance.
      if (pGuestCard != null && bIsFriend)
      {
        HpScreenOmniLiveSkillParamComputer.ePERFORMANCE_CLASS ePerfClass = !pGuestCard.hasSpPerformance ? HpScreenOmniLiveSkillParamComputer.ePERFORMANCE_CLASS.SOLO : HpScreenOmniLiveSkillParamComputer.ePERFORMANCE_CLASS.SP;
        List<OmniRhythmSkillParam> skillParamList = paramComputer.ComputeGuestPerfomanceSkillParam(pGuestCard, ePerfClass);
        for (int index = 0; index < skillParamList.Count; ++index)
        {
          OmniRhythmSkillParam omniRhythmSkillParam = skillParamList[index];
          if (omniRhythmSkillParam != null)
          {
            // Matching effect values add up; two score effects of 300 and 200 give an initial
            // score of 500.
            if (omniRhythmSkillParam.eSkillType == OmniRhythmSkillParam.eSKILL_TYPE.SKILL_ADD_SCORE)
              omniRhythmParam.sInitialScore = (HpSecureInt) ((int) omniRhythmParam.sInitialScore + (int) omniRhythmSkillParam.sAddValue);
            else if (omniRhythmSkillParam.eSkillType == OmniRhythmSkillParam.eSKILL_TYPE.SKILL_ADD_VOLTAGE)
              omniRhythmParam.sInitialVoltage = (HpSecureInt) ((int) omniRhythmParam.sInitialVoltage + (int) omniRhythmSkillParam.sAddValue);
          }
        }
      }
      // Out-of-fever gains are set for all five judgements, but in-fever gains only for lost, miss
      // and good.
      omniRhythmParam.sVoltageAddLost = (int) hpMasterSongDifficulty.feverPointLostOutFever;
      omniRhythmParam.sVoltageAddMiss = (int) hpMasterSongDifficulty.feverPointOkOutFever;
      omniRhythmParam.sVoltageAddGood = (int) hpMasterSongDifficulty.feverPointGoodOutFever;
      omniRhythmParam.sVoltageAddGreat = (int) hpMasterSongDifficulty.feverPointGreatOutFever;
      omniRhythmParam.sVoltageAddPerfect = (int) hpMasterSongDifficulty.feverPointPerfectOutFever;
      omniRhythmParam.sVoltageAddLostAboveFever = (int) hpMasterSongDifficulty.feverPointLostInFever;
      omniRhythmParam.sVoltageAddMissAboveFever = (int) hpMasterSongDifficulty.feverPointOkInFever;
      omniRhythmParam.sVoltageAddGoodAboveFever = (int) hpMasterSongDifficulty.feverPointGoodInFever;
      // The fever exit value is a fixed 90 rather than a master-data value.
      omniRhythmParam.sVoltageValueExitFever = 90;
      // Each threshold takes the minimum of the next rank up: C gets the B minimum, B the A
      // minimum, A the S minimum and S the SS minimum.
      omniRhythmParam.sRankThreshold_C = sRankBMinScore;
      omniRhythmParam.sRankThreshold_B = sRankAMinScore;
      omniRhythmParam.sRankThreshold_A = sRankSMinScore;
      omniRhythmParam.sRankThreshold_S = sRankSsMinScore;
      omniRhythmParam.sLatency = pLiveSetting.noteLatency;
      omniRhythmParam.bOmit3D = HpScreenOmniLive.Is3dOmmitted(pLiveSetting.liveOperationType);
      omniRhythmParam.bAutoPlay = hpDebugConfig.autoPlay;
      omniRhythmParam.eNoteVisualType = pLiveSetting.noteVisualType;
      omniRhythmParam.bRhythmUiEffect = pLiveSetting.isEffectEnabled;
      // Any volume above zero turns the sound on, so an SE volume of 0 disables rhythm SE.
      omniRhythmParam.bRhythmSe = (double) se > 0.0;
      omniRhythmParam.bRhythmVoice = (double) voice > 0.0;
      omniRhythmParam.sMusicId = sMusicId;
      omniRhythmParam.eDifficulty = eDifficulty;
      omniRhythmParam.cbOnExit = cbOnExit;
      Dictionary<int, HpMasterSong> masterDataSong = HpMasterManager.GetMasterDataSong();
      // If the song is missing from the song table, pSongTitle keeps its default.
      if (masterDataSong.ContainsKey(sMusicId))
      {
        HpMasterSong hpMasterSong = masterDataSong[sMusicId];
        omniRhythmParam.pSongTitle = hpMasterSong.title;
      }
      omniRhythmParam.fGroove1StartSec = hpMasterSongTiming.ttGroove1StartSecond;
      omniRhythmParam.fGroove2StartSec = hpMasterSongTiming.ttGroove2StartSecond;
      omniRhythmParam.fGroove3StartSec = hpMasterSongTiming.ttGroove3StartSecond;
      omniRhythmParam.fGroove3EndSec = hpMasterSongTiming.ttGroove3EndSecond;
      omniRhythmParam.fPerform1StartSec = hpMasterSongTiming.ttPerformance1StartSecond;
      omniRhythmParam.fPerform2StartSec = hpMasterSongTiming.ttPerformance2StartSecond;
      // The first live using this song supplies the key that picks the array mapping each deck
      // slot to its in-game asset index, read as sAssetInBytesIndex below.
      HpMasterLive hpMasterLive = ((IEnumerable<KeyValuePair<int, HpMasterLive>>) HpMasterManager.GetMasterLives()).FirstOrDefault<KeyValuePair<int, HpMasterLive>>((Func<KeyValuePair<int, HpMasterLive>, bool>) (pLivePair => pLivePair.Value.songId == sMusicId)).Value;
      int[] convertArrayOutgameToIngame = HpDef.GetDeckIndexConvertArrayOutgameToIngame((int) hpMasterLive.keyId);
      // Card entries are built only when both the deck and the motivation map are given; otherwise
      // pCardParamList keeps its default.
      if (pUserDeck != null && pMotivationDic != null)
      {
        List<OmniRhythmCardParam> rhythmCardParamList = new List<OmniRhythmCardParam>();
        HpUserCard[] cards = pUserDeck.GetCards();
        for (int cardIndex = 0; cardIndex < cards.Length; ++cardIndex)
        {
          HpUserCard card1 = cards[cardIndex];
          HpMasterCard masterCardByCardId = HpDef.GetMasterCardByCardID(card1.cardId);
          HpMasterCharacter characterByMasterCharacterId = HpDef.GetMasterCharacterByMasterCharacterId(masterCardByCardId.characterId);
          HpMasterCardCostume cardCostumeFromUserCard = HpDef.GetCardCostumeFromUserCard(card1);
          HpMasterCardLiveCostume masterCardLiveCostume = card1.currentLiveCostume.GetMasterCardLiveCostume();
          OmniRhythmCardParam pCard = new OmniRhythmCardParam();
          pCard.sRarityImageIndex = HpFaceIcon.GetRarityImageIndex(masterCardByCardId, card1);
          pCard.sFrameImageIndex = HpFaceIcon.GetFrameIndex(masterCardByCardId);
          pCard.sCardId = card1.cardId;
          pCard.sCharacterId = masterCardByCardId.characterId;
          pCard.sAssetInBytesIndex = convertArrayOutgameToIngame[cardIndex];
          pCard.sCardRarity = masterCardByCardId.rarity;
          pCard.sCardElement = masterCardByCardId.FindElement();
          pCard.pCardName = masterCardByCardId.GetFormattedOneLinedName(card1.isChanged);
          pCard.pCharaName = characterByMasterCharacterId.name;
          // The sprites are written by callbacks into this card's own pCard, which is declared
          // inside the loop body, so each callback sees its own card.
          cardCostumeFromUserCard.GetSpriteTanzaku((System.Action<Sprite>) (sprite => pCard.pCardSpriteLarge = sprite));
          cardCostumeFromUserCard.GetSpriteThumbnail((System.Action<Sprite>) (sprite => pCard.pCardSpriteSmall = sprite));
          pCard.sSoloPerformanceIndex = masterCardLiveCostume.soloPerformanceIndex;
          pCard.sSpecialPerformanceIndex = masterCardLiveCostume.spPerformanceIndex;
          // The motivation map must hold every deck card id, because the dictionary indexer throws
          // KeyNotFoundException for a missing key.
          pCard.fMotivation = pMotivationDic[pCard.sCardId];
          if (characterFriendships != null)
            pCard.sKizunaIndex = characterFriendships.GetKizunaIndexInLive(pCard.sCharacterId);
          HpMasterLiveCharacterVoice characterVoiceForIngame = HpScreenOmniLiveInitRhythmParam.DetermineVoiceForIngame(characterByMasterCharacterId);
          // The same outro wait is repeated for all three list entries.
          pCard.pOutroWaitTimeList = new List<float>()
          {
            (float) characterVoiceForIngame.outroSecond,
            (float) characterVoiceForIngame.outroSecond,
            (float) characterVoiceForIngame.outroSecond
          };
          pCard.pPerformVoiceCueName = characterVoiceForIngame.cueName;
          pCard.pSkillParamList = new List<OmniRhythmSkillParam>();
          List<OmniRhythmSkillParam> skillParamList1 = paramComputer.ComputePerfomanceSkillParam(card1, HpScreenOmniLiveSkillParamComputer.ePERFORMANCE_CLASS.SOLO);
          // The solo skill name and description are filled only when the solo performance yields
          // at least one effect.
          if (skillParamList1.Count > 0)
          {
            for (int index = 0; index < skillParamList1.Count; ++index)
            {
              OmniRhythmSkillParam omniRhythmSkillParam = skillParamList1[index];
              pCard.pSkillParamList.Add(omniRhythmSkillParam);
            }
            int soloPerformanceId = masterCardByCardId.soloPerformanceId;
            HpMasterPerformance hpMasterPerformance = HpDef.SearchPerformance(soloPerformanceId);
            pCard.pCardSkillName = hpMasterPerformance.name;
            pCard.pCardSkillDesc = hpMasterPerformance.description;
          }
          pCard.pSpSkillParamList = new List<OmniRhythmSkillParam>();
          List<OmniRhythmSkillParam> skillParamList2 = paramComputer.ComputePerfomanceSkillParam(card1, HpScreenOmniLiveSkillParamComputer.ePERFORMANCE_CLASS.SP);
          // bHasSpPfm is true only when the SP performance yields effects and the card itself has
          // an SP performance.
          if (skillParamList2.Count > 0)
          {
            for (int index = 0; index < skillParamList2.Count; ++index)
            {
              OmniRhythmSkillParam omniRhythmSkillParam = skillParamList2[index];
              pCard.pSpSkillParamList.Add(omniRhythmSkillParam);
            }
            int spPerformanceId = masterCardByCardId.spPerformanceId;
            HpMasterPerformance hpMasterPerformance = HpDef.SearchPerformance(spPerformanceId);
            pCard.pCardSpSkillName = hpMasterPerformance.name;
            pCard.pCardSpSkillDesc = hpMasterPerformance.description;
            pCard.bHasSpPfm = card1.hasSpPerformance;
          }
          else
            pCard.bHasSpPfm = false;
          rhythmCardParamList.Add(pCard);
        }
        omniRhythmParam.pCardParamList = rhythmCardParamList;
      }
      if ((UnityEngine.Object) null != (UnityEngine.Object) pAssetBundle)
      {
        // The chart asset is chosen by difficulty name; audio and lyrics use fixed names, and
        // nothing is loaded without a bundle.
        omniRhythmParam.pAcbData = pAssetBundle.LoadAsset<TextAsset>(OrDef.s_pACB_NAME);
        omniRhythmParam.pAwbData = pAssetBundle.LoadAsset<TextAsset>(OrDef.s_pAWB_NAME);
        omniRhythmParam.pBntData = pAssetBundle.LoadAsset<TextAsset>(OrDef.GetBntName(eDifficulty));
        omniRhythmParam.pLyrics = pAssetBundle.LoadAsset<OlLyrics>(OrDef.s_pLYRICS_NAME);
      }
    }
    return omniRhythmParam;
  }

  private static HpMasterLiveCharacterVoice DetermineVoiceForIngame(HpMasterCharacter pMasterCharacter)
  {
    Dictionary<int, HpMasterLiveCharacterVoice> characterVoices = HpMasterManager.GetMasterLiveCharacterVoices();
    // The first voice row for the character is used. Every deck character needs one, since
    // indexing an empty array throws.
    return characterVoices.Values.Where<HpMasterLiveCharacterVoice>((Func<HpMasterLiveCharacterVoice, bool>) (pVoice => pVoice.characterId == pMasterCharacter.keyId)).ToArray<HpMasterLiveCharacterVoice>()[0];
  }

  private static float GetConfigValue(string pKey, float defaultValue)
  {
    // A present key is read through GetValueToFloat; otherwise the caller's default comes back
    // unchanged.
    Dictionary<string, HpMasterConst> masterDataConst = HpMasterManager.GetMasterDataConst();
    if (masterDataConst.ContainsKey(pKey))
      return masterDataConst[pKey].GetValueToFloat();
    return defaultValue;
  }
}
