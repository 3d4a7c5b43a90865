/*
 * Plays one CRI Atom cue through a private player bound to a 3D source that follows this
 * GameObject's position. Play, Prepare, FadeIn and FadeOut configure the player. Each frame,
 * Update advances the fade animator, stops playback once a fade-out reaches zero, and pushes
 * position and master volume (scaled by the fade ratio) to the player. SE and multi-voice sources
 * destroy their own GameObject once playback ends or stops, while other types stay alive and can
 * be polled through the BGM and voice status checks. The native objects live from Awake to
 * OnDestroy.
 */
using UnityEngine;


public class HpAudioSource : MonoBehaviour
{
    /// <summary>
    /// Selects both the master-volume slot and whether Update destroys the object after playback.
    /// </summary>
    public HpAudioManager.eAUDIOTYPE audioType;

    public string cueSheet = string.Empty;
    public string cueName = string.Empty;

    private CriAtomExPlayer theAtomPlayer;       //!< cri atomプレイヤー
    private CriAtomEx3dSource theSource3D;       //!< cri
    private CriAtomExPlayback thePlayback;       //!< cri

    /// <summary>
    /// Holds the fade ratio running between SetFadeTime's start and end values. It is multiplied
    /// into the master volume only while mbrIsFadeAnimation is true.
    /// </summary>
    private HpValueAnimator mbrFadeAnimatior = new HpValueAnimator();    //!< フェード用のアニメーター
    private bool mbrIsFadeAnimation = false;            //!< フェードアニメーションを行うかどうかのフラグ
    /// <summary>
    /// Set when the fade target is below its start value. Play and Prepare use it to cancel a
    /// pending fade-out while keeping a fade-in.
    /// </summary>
    private bool mbrIsFadeOut = false;                  //!< 現在のフェードがフェードアウトかどうか

    public void Awake()
    {
        // The player is created here so that Play and Prepare, which do nothing while the player
        // is null, already work from other components' Start.
        InitNativeCri();
    }
    public void Start()
    {
    }

    public void OnDestroy()
    {
        // Releases the native player and 3D source. Nulling the fields makes later Stop, Pause or
        // Resume calls skip the disposed player.
        if (theAtomPlayer != null)
        {
            theAtomPlayer.Dispose();
            theAtomPlayer = null;
        }
        if (theSource3D != null)
        {
            theSource3D.Dispose();
            theSource3D = null;
        }
    }

    public void Update()
    {
        // 再生終了チェック
        if (audioType == HpAudioManager.eAUDIOTYPE.SE)
        {
            // Status Stop is treated like PlayEnd, so an explicit Stop or a completed fade-out
            // also removes a one-shot SE object.
            if (theAtomPlayer.GetStatus() == CriAtomExPlayer.Status.PlayEnd ||
                theAtomPlayer.GetStatus() == CriAtomExPlayer.Status.Stop)
            {
                theAtomPlayer.Stop();
                UnityEngine.Object.Destroy(this.gameObject);
                return;
            }
        }
        // マルチSE再生終了チェック
        else if (audioType == HpAudioManager.eAUDIOTYPE.MULTI_VOICE)
        {
            if (theAtomPlayer.GetStatus() == CriAtomExPlayer.Status.PlayEnd ||
                theAtomPlayer.GetStatus() == CriAtomExPlayer.Status.Stop)
            {
                theAtomPlayer.Stop();
                UnityEngine.Object.Destroy(this.gameObject);
                return;
            }
        }

        // フェード処理
        mbrFadeAnimatior.MainUpdate();
        // When a fade finishes, the flag is cleared so the volume reverts to plain master volume.
        // A fade that ended at 0 or below also stops playback; for example, FadeOut reaches 0
        // after its duration and Stop is then called.
        if (mbrFadeAnimatior.IsEnd() == true) {
            if (mbrIsFadeAnimation)
            {
                mbrIsFadeAnimation = false;
                if (mbrFadeAnimatior.GetResultFloat() <= 0.0f)
                {
                    Stop();
                }
            }
        }

        UpdateNativeCri();
    }

    private float GetMasterVolume()
    {
        float volume = 1.0f;

        // MULTI_VOICE reads slot 2 instead of its own enum value, so it shares that slot's volume.
        // Every other type indexes masterVolume by its enum value.
        if(audioType == HpAudioManager.eAUDIOTYPE.MULTI_VOICE)
        {
            volume = HpAudioManager.I.masterVolume[2];
        }
        else
        {
            volume = HpAudioManager.I.masterVolume[(int)audioType];
        }

        return volume;
    }

    private void SetMasterVolume()
    {
        // Without a manager instance, the player's volume is left unchanged.
        if (HpAudioManager.I != null)
        {
             float audioVolume = GetMasterVolume();

            if (mbrIsFadeAnimation)
            {
                // Example: a master volume of 0.8 and a fade ratio of 0.5 give a player volume of
                // 0.4.
                float ratio = mbrFadeAnimatior.GetResultFloat();
                theAtomPlayer.SetVolume(ratio * audioVolume);
            }
            else
            {
                theAtomPlayer.SetVolume(audioVolume);
            }
        }
    }

	private void InitNativeCri()
	{
        if (theAtomPlayer == null)
        {
            theAtomPlayer = new CriAtomExPlayer(true);
        }
        // The 3D source is attached and the shared native listener assigned only once, when the
        // source is first created.
        if (theSource3D == null)
        {
            theSource3D = new CriAtomEx3dSource();
            theAtomPlayer.Set3dSource(theSource3D);
            theAtomPlayer.Set3dListener(CriAtomListener.sharedNativeListener);
        }
    }

    private void UpdateNativeCri()
    {
        if (theSource3D != null)
        {
            theSource3D.SetPosition(this.transform.position.x, this.transform.position.y, this.transform.position.z);
            theSource3D.Update();

            SetMasterVolume();
            // UpdateAll applies the new position and volume to sounds already playing, not only to
            // the next Start.
            theAtomPlayer.UpdateAll();
        }
    }

    private void SetFadeTime(float fSrc, float fDst, float fDuration, HpAnimPlayer.eEASETYPE eEaseType, float fEaseVal)
    {
        mbrIsFadeAnimation = true;
        mbrIsFadeOut = (fDst < fSrc);

        // フェードアニメーション
        mbrFadeAnimatior.Stop(false);    // Animation動作を終了
        mbrFadeAnimatior.Animate(fSrc, fDst, fDuration, eEaseType, fEaseVal);    // アニメーション設定
    }

    // Cri Audioを再生する
    public void Play(HpAudioAcb pAcb, string pCueName, bool isLoop = false, bool isNative = false, long lStartTimeMs = 0)
    {
        // Returns without touching the current sound when the ACB is empty or does not list the
        // cue, so any previous cue keeps playing.
        if(pAcb.IsEmpty())
        {
            return;
        }

        if (theAtomPlayer != null)
        {
            if (!pAcb.cueNameList.Contains(pCueName))
            {
                return;
            }

            // Cuts the previous sound immediately. A pending fade-out is cancelled so the new cue
            // is not stopped by it, while a fade-in set just before by FadeIn is kept.
            theAtomPlayer.StopWithoutReleaseTime();
            if (mbrIsFadeOut)
            {
                mbrIsFadeAnimation = false;
                mbrIsFadeOut = false;
            }

            // ネイティブレンダラーで再生
            if (isNative)
            {
                // The native renderer setting is never reset here, so later plays on this source
                // keep it even when isNative is false.
                theAtomPlayer.SetSoundRendererType(CriAtomEx.SoundRendererType.Native);
            }

            theAtomPlayer.SetCue(pAcb.theAcb, pCueName);
            theAtomPlayer.Loop(isLoop);
            theAtomPlayer.SetStartTime(lStartTimeMs);
            // Applied before Start so playback begins at the master volume, already scaled by the
            // fade ratio when a fade-in is active.
            SetMasterVolume();
            thePlayback = theAtomPlayer.Start();

            cueSheet = pAcb.cueSheetName;
            cueName = pCueName;
        }
    }

    // Cri Audioの再生を準備する
    public void Prepare(HpAudioAcb pAcb, string pCueName, bool isLoop = false, bool isNative = false, long lStartTimeMs = 0)
    {
        if (pAcb.IsEmpty())
        {
        }

        if (theAtomPlayer != null)
        {
            if (!pAcb.cueNameList.Contains(pCueName))
            {
                return;
            }

            theAtomPlayer.StopWithoutReleaseTime();
            if (mbrIsFadeOut)
            {
                mbrIsFadeAnimation = false;
                mbrIsFadeOut = false;
            }

            // ネイティブレンダラーで再生
            if (isNative)
            {
                theAtomPlayer.SetSoundRendererType(CriAtomEx.SoundRendererType.Native);
            }

            theAtomPlayer.SetCue(pAcb.theAcb, pCueName);
            theAtomPlayer.Loop(isLoop);
            theAtomPlayer.SetStartTime(lStartTimeMs);
            SetMasterVolume();
            // Uses the same setup as Play, but the playback is only prepared; its handle is stored
            // for GetPlayback.
            thePlayback = theAtomPlayer.Prepare();

            cueSheet = pAcb.cueSheetName;
            cueName = pCueName;
        }
    }

    // CRI Atomを停止する
    public void Stop()
    {
        if (theAtomPlayer != null)
        {
            theAtomPlayer.StopWithoutReleaseTime();
        }
    }

    // CRI Atomをフェードインさせる
    public void FadeIn(
        HpAudioAcb pAcb, string pCueName,
        bool isLoop = false,
        bool isNative = false,
        long lStartTimeMs = 0,
        float fFadeInTime_ = 0.0f,
        HpAnimPlayer.eEASETYPE eEaseType = HpAnimPlayer.eEASETYPE.EASE_OUT,
        float fEaseVal = 1.0f
    )
    {
        if (fFadeInTime_ > 0.0f)
        {
            // The fade is configured before Play, whose fade-out reset leaves this fade-in intact.
            // A time of 0 or less plays without starting a new fade.
            SetFadeTime(0.0f, 1.0f, fFadeInTime_, eEaseType, fEaseVal);
        }

        Play(pAcb, pCueName, isLoop, isNative, lStartTimeMs);
    }

    // Cri Atomを、明示的なフェードアウトを伴って停止
    public void FadeOut(float fTime_, HpAnimPlayer.eEASETYPE eEaseType = HpAnimPlayer.eEASETYPE.EASE_OUT, float fEaseVal = 1.0f)
    {
        // A positive time fades from 1 to 0, and Update stops playback when the fade ends. Zero or
        // a negative time stops at once.
        if (fTime_ > 0.0f)
        {
            SetFadeTime(1.0f, 0.0f, fTime_, eEaseType, fEaseVal);
        }
        else
        {
            Stop();
        }
    }

    // Cri Atomを一時停止する
    public void Pause()
    {
        if (theAtomPlayer != null)
        {
            theAtomPlayer.Pause();
        }
    }

    // Cri Atomを再開する
    public void Resume()
    {
        if (theAtomPlayer != null)
        {
            // Resumes only playback that was paused with Pause, not playback that was merely
            // prepared.
            theAtomPlayer.Resume(CriAtomEx.ResumeMode.PausedPlayback);
        }
    }

    // Cri Atom情報取得
    public CriAtomExPlayback GetPlayback()
    {
        return thePlayback;
    }

    public bool IsPlayingBGM()
    {
        // Each of these status checks returns false for other audio types or when the player has
        // been disposed.
        if (audioType == HpAudioManager.eAUDIOTYPE.BGM)
        {
            if (theAtomPlayer != null)
            {
                if (theAtomPlayer.GetStatus() == CriAtomExPlayer.Status.Playing)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public bool IsPlayEndBGM()
    {
        if (audioType == HpAudioManager.eAUDIOTYPE.BGM)
        {
            if (theAtomPlayer != null)
            {
                if (theAtomPlayer.GetStatus() == CriAtomExPlayer.Status.PlayEnd)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public bool IsStopBGM()
    {
        if (audioType == HpAudioManager.eAUDIOTYPE.BGM)
        {
            if (theAtomPlayer != null)
            {
                if (theAtomPlayer.GetStatus() == CriAtomExPlayer.Status.Stop)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public bool IsPlayingVoice()
    {
        if (audioType == HpAudioManager.eAUDIOTYPE.VOICE)
        {
            if (theAtomPlayer != null)
            {
                if (theAtomPlayer.GetStatus() == CriAtomExPlayer.Status.Playing)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public bool IsPlayEndVoice()
    {
        if (audioType == HpAudioManager.eAUDIOTYPE.VOICE)
        {
            if (theAtomPlayer != null)
            {
                if (theAtomPlayer.GetStatus() == CriAtomExPlayer.Status.PlayEnd)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public bool IsStopVoice()
    {
        if (audioType == HpAudioManager.eAUDIOTYPE.VOICE)
        {
            if (theAtomPlayer != null)
            {
                if (theAtomPlayer.GetStatus() == CriAtomExPlayer.Status.Stop)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public long GetPlayingTime()
    {
        // Returns the elapsed time reported by the player, or 0 once the player has been disposed.
        if (theAtomPlayer != null)
        {
            return theAtomPlayer.GetTime();
        }

        return 0L;
    }
}
