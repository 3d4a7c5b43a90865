/*
 * Gathers every argument for HpScreenOmniLiveInitRhythmParam.BindRhythmParam in named public
 * fields, filled by HpOmniLiveStarter.BindRhythmParam, and passes them on in a single call from
 * Bind.
 */
using UnityEngine;

/// <summary>
/// ライブパラメータ初期化が煩雑だったので作った構造体
/// </summary>
public class HpRhythmParamBinder
{
    public AssetBundle pDataAssetBundle;
    /// <summary>
    /// Left null by HpOmniLiveStarter, in which case Bind loads the saved live setting.
    /// </summary>
    public HpLocalDataLiveSetting pLiveSetting;
    public HpScreenOmniLiveParam pInputParam;
    public HpUserDeck pUserDeck;
    /// <summary>
    /// Supplies the B, A, S and SS minimum scores, passed in that order.
    /// </summary>
    public ZaldeTixStartingSongDifficulty pSongDifficulty;
    public int sBaseScore;
    public int sKizunaId;
    public int sKizunaLevel;
    public HpUserCard pGuestCenterCard;
    public bool bIsFriend;
    public System.Action cbOnLiveForceQuit;
    public OmniLiveParam_Intro pOmniLiveParam_Intro;
    public OtAssetBundleIntro pOtAssetBundleIntro;
    /// <summary>
    /// Not set by HpOmniLiveStarter.BindRhythmParam, so both stay false unless a
    /// cbOnBeforeBindRhyhtmParam override sets them.
    /// </summary>
    public bool bIsMovieMode;
    public bool bDoShowLyrics;

    public OmniRhythmParam Bind()
    {
        if (pLiveSetting == null)
        {
            pLiveSetting = HpLocalDataLiveSetting.LoadLiveSetting();
        }

        // Live type, song id, difficulty, motivation map and event id are read from pInputParam at
        // this point, so it must be non-null.
        return HpScreenOmniLiveInitRhythmParam.BindRhythmParam
        (
            pInputParam.eLiveType,
            pLiveSetting,
            pDataAssetBundle,
            pUserDeck,
            pInputParam.pMotivationDict,
            sKizunaId,
            sKizunaLevel,
            (int)pInputParam.pCurrentSong.keyId,
            (OrDef.eDIFFICULTY)pInputParam.eLiveDifficulty,
            pSongDifficulty.rankBMinScore,
            pSongDifficulty.rankAMinScore,
            pSongDifficulty.rankSMinScore,
            pSongDifficulty.rankSsMinScore,
            sBaseScore,
            pGuestCenterCard,
            bIsFriend,
            cbOnLiveForceQuit,
            pOmniLiveParam_Intro,
            pOtAssetBundleIntro,
            pInputParam.sEventId,
            bIsMovieMode,
            bDoShowLyrics
        );
    }
}
