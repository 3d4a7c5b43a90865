/*
 * Helpers for live screens: one takes a color from the deck's center character, and the other
 * packs song text and a producer line into intro parameters.
 */
using UnityEngine;

public class HpOmniLiveCommon
{
  public static Color GetCenterColor(HpUserDeck pUserDeck)
  {
    Color white = Color.white;
    // Deck slot 2 is read as the center. Its character's RGBA hex string gives the color, and an
    // empty string falls back to white.
    HpMasterCard masterCardByCardId = HpDef.GetMasterCardByCardID(pUserDeck.GetCard(2).cardId);
    string imageColorRgba = masterCardByCardId.GetMasterCharacter().imageColorRgba;
    if (!(imageColorRgba != string.Empty))
      return white;
    return OlDef.HexStringToColor(imageColorRgba);
  }

  public static OmniLiveParam_Intro GetSongInfoForIntro(HpMasterSong pCurrentSong, Font fontForIntro)
  {
    if (pCurrentSong == null)
      return (OmniLiveParam_Intro) null;
    OmniLiveParam_Intro omniLiveParamIntro = new OmniLiveParam_Intro();
    omniLiveParamIntro.pFontOverride = fontForIntro;
    omniLiveParamIntro.pSongTitle = pCurrentSong.title;
    string str = pCurrentSong.description;
    // Line breaks and all four letter-case forms of the <br> tag become spaces, so the description
    // reads as one line.
    omniLiveParamIntro.pSongDesc = str.Replace("\n", " ").Replace("<br>", " ").Replace("<Br>", " ").Replace("<BR>", " ").Replace("<bR>", " ");
    omniLiveParamIntro.pProducer = string.Empty;
    HpLocalizeMessage message = HpLocalizeManager.GetMessage("live/intro_producer");
    // The label and the user name are each optional; with neither, the producer line stays empty.
    if (message != null)
      omniLiveParamIntro.pProducer = message.message + ": ";
    if (HpUserData.I != null)
      omniLiveParamIntro.pProducer += HpUserData.GetUserDataCommon().name;
    return omniLiveParamIntro;
  }
}
