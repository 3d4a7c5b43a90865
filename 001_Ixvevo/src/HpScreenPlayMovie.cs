/*
 * Plays a full-screen movie. The caller stores the file path and end callback in statics through
 * SetInputParam before the screen starts. Start copies the callback into the instance, clears both
 * statics, creates the full-screen prefab, loads and plays the file, and turns off auto sleep.
 * When the player reports the end, the callback runs and the auto sleep setting is restored.
 * OnDestroy stops the player and destroys the created object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HpScreenPlayMovie : MonoBehaviour
{
    #region Static
    private static string s_mbrMovieFilePath = null;
    private static System.Action s_mbrCbOnMovieEnded;
    #endregion

    void Start()
    {
        HpUIAudioPlayer.StopBgm(0.3f);
        mbrCbOnMovieEnded = s_mbrCbOnMovieEnded;

        // フルスクリーンムービー再生用のオブジェクトインスタンス化
        mbrFullScreen = Instantiate<GameObject>(prefabFullScreen);

        // ムービー再生用
        MediaPlayerFullScreenCtrl scr = mbrFullScreen.GetComponent<MediaPlayerFullScreenCtrl>();
        mbrMediaPlayer = scr.m_objVideo.GetComponent<MediaPlayerCtrl>();
        mbrMediaPlayer.OnEnd = cbOnMovieEnd;
        mbrMediaPlayer.Load(s_mbrMovieFilePath);
        mbrMediaPlayer.Play();

        // ロード情報を破棄
        s_mbrMovieFilePath = null;
        // Because both are cleared here, a later instance started without a fresh SetInputParam
        // gets a null path and callback.
        s_mbrCbOnMovieEnded = null;

        HpDef.DisableAutoSleep();
    }

    /// <summary>
    /// リソースの破棄.
    /// </summary>
    private void OnDestroy()
    {
        mbrMediaPlayer.Stop();
        Destroy(mbrFullScreen);
    }

    /// <summary>
    /// ムービー再生終了時に呼ばれるコールバック
    /// </summary>
    private void cbOnMovieEnd()
    {
        // 終了情報のコールバック
        mbrCbOnMovieEnded();

        HpDef.RestoreAutoSleepSetting();
    }

    /// <summary>
    /// ムービー再生情報のセット.
    /// </summary>
    /// <param name="movieFilePath">ムービー名.</param>
    public static void SetInputParam(string movieFilePath, System.Action cbOnMovieEnded)
    {
        s_mbrMovieFilePath = movieFilePath;
        s_mbrCbOnMovieEnded = cbOnMovieEnded;
    }

    // ムービー再生用
    System.Action mbrCbOnMovieEnded = null;

    // フルスクリーンムービー再生用
    [SerializeField]
    GameObject prefabFullScreen;

    // フルスクリーンムービー管理オブジェクト
    GameObject mbrFullScreen;
    MediaPlayerCtrl mbrMediaPlayer;
}
