/// <summary>
/// Starts a music-video playback of the current song. The request carries only the deck and song
/// id, the rhythm binder is switched to movie mode with fixed scores, and force quit goes straight
/// back to the live top screen without a server call.
/// </summary>
public class HpMVOmniLiveStarter : HpOmniLiveStarter
{
  public HpMVOmniLiveStarter(HpScreenOmniLiveParam pInputParam)
    : base(pInputParam)
  {
  }

  protected override void InternalReqAPI(System.Action<HpResponseLiveStarting> pCallbackOnSuccess)
  {
    HpScreenOmniLiveParam omniLiveParam = this.GetOmniLiveParam();
    HpRequestMVStarting pData = new HpRequestMVStarting();
    pData.deckId = omniLiveParam.pUserDeck.id;
    pData.songId = (int) omniLiveParam.pCurrentSong.keyId;
    HpAPIManager.ReqAPI<HpResponseLiveStarting>(HpAPIDef.eAPITYPE.MV_STARTING, pCallbackOnSuccess, pData);
  }

  protected override void cbOnBeforeBindRhyhtmParam(HpRhythmParamBinder pBinder)
  {
    // Every rank minimum and the base score are set to the same 100, so the song's real difficulty
    // thresholds play no part. Lyrics follow the player's MV lyrics setting.
    pBinder.bIsMovieMode = true;
    pBinder.bDoShowLyrics = HpLocalDataLiveSetting.LoadLiveSetting().doShowLyricsOnMV;
    pBinder.pSongDifficulty.rankBMinScore = 100;
    pBinder.pSongDifficulty.rankAMinScore = 100;
    pBinder.pSongDifficulty.rankSMinScore = 100;
    pBinder.pSongDifficulty.rankSsMinScore = 100;
    pBinder.sBaseScore = 100;
  }

  protected override void ProcessLiveForceQuit()
  {
    HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.SAIKO_LIVE_TOP, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
  }
}
