/*
 * Forwards sound requests to HpUIAudioPlayer: sound effects, BGM of three types, system,
 * call-by-name and supporter voices, and stopping BGM and voice. Every Play method first checks
 * the shared mbrSoundOn flag set by SetSound, and does nothing while it is false; StopBgm and
 * StopVoice ignore that flag. Voices are played by position: callers fill two lists with
 * AddSystemVoiceData or AddCallByNameVoiceData, then pass an index to PlaySystemVoice or
 * PlayCallByNameVoice. Fade times from SetFadeInTime and SetFadeOutTime are read only when BGM
 * starts or stops, so they must be set before those calls.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// アニメーションシステムボイスデータクラス
/// </summary>
public class HpAnimationSystemVoiceData
{
    /// <summary>
    /// These defaults are replaced by the arguments of AddSystemVoiceData, which sets all three
    /// fields.
    /// </summary>
    public int characterId = 1;
    public HpAcbManager.eSYSTEM_VOICE_CUE_ID systemVoiceCueId = HpAcbManager.eSYSTEM_VOICE_CUE_ID.NONE;
    public bool isMultiVoice = false;
}

/// <summary>
/// アニメーションCallByNameボイスデータクラス
/// </summary>
public class HpAnimationCallByNameVoiceData
{
    /// <summary>
    /// Per the parameter docs of AddCallByNameVoiceData, characterId receives the voice and
    /// otherCharacterId speaks it; that method replaces these defaults.
    /// </summary>
    public int characterId = 1;
    public int otherCharacterId = 2;
    public bool isMultiVoice = false;
}

/// <summary>
/// アニメーションサウンド再生動作クラス
/// </summary>
public class HpAnimationAudioEvent : MonoBehaviour
{
    // フェード時間
    private float mbrFadeOut = 0.3f;
    /// <summary>
    /// Passed to every BGM start; 0.3 until SetFadeInTime changes it.
    /// </summary>
    private float mbrFadeIn = 0.3f;
    // サウンドon/off
    private bool mbrSoundOn = true;
    // システムボイスデータ配列
    private List<HpAnimationSystemVoiceData> mbrSystemVoiceDataList = new List<HpAnimationSystemVoiceData>();
    // CallByNameボイスデータ配列
    private List<HpAnimationCallByNameVoiceData> mbrCallByNameVoiceDataList = new List<HpAnimationCallByNameVoiceData>();

    /// <summary>
    /// システムボイスデータ追加
    /// </summary>
    /// <param name="sCharacterId">キャラID</param>
    /// <param name="eCueId">再生するシステムボイスのID</param>
    /// <param name="bIsMultiVoice">キャラ順ボイスフラグ</param>
    public void AddSystemVoiceData(int sCharacterId, HpAcbManager.eSYSTEM_VOICE_CUE_ID eCueId, bool bIsMultiVoice)
    {
        HpAnimationSystemVoiceData pSystemVoiceData = new HpAnimationSystemVoiceData();
        pSystemVoiceData.characterId = sCharacterId;
        pSystemVoiceData.systemVoiceCueId = eCueId;
        pSystemVoiceData.isMultiVoice = bIsMultiVoice;
        // Entries are appended, so an entry's index for PlaySystemVoice is its position since the
        // last ClearSystemVoiceData. Example: after clearing, three adds put the third entry at
        // index 2.
        mbrSystemVoiceDataList.Add(pSystemVoiceData);
    }
    /// <summary>
    /// システムボイスデータクリア
    /// </summary>
    public void ClearSystemVoiceData()
    {
        mbrSystemVoiceDataList.Clear();
    }

    /// <summary>
    /// CallByNameボイスデータ追加
    /// </summary>
    /// <param name="sCharacterId">ボイスを受け取るキャラID</param>
    /// <param name="sOtherCharacterId">ボイスをするキャラID</param>
    /// <param name="bIsMultiVoice">キャラ順ボイスフラグ</param>
    public void AddCallByNameVoiceData(int sCharacterId, int sOtherCharacterId, bool bIsMultiVoice)
    {
        HpAnimationCallByNameVoiceData pCallByNameVoiceData = new HpAnimationCallByNameVoiceData();
        pCallByNameVoiceData.characterId = sCharacterId;
        pCallByNameVoiceData.otherCharacterId = sOtherCharacterId;
        pCallByNameVoiceData.isMultiVoice = bIsMultiVoice;
        // Indexed like the system voice list but counted separately, so index 0 here is the first
        // call-by-name entry whatever system voices exist.
        mbrCallByNameVoiceDataList.Add(pCallByNameVoiceData);
    }
    /// <summary>
    /// CallByNameボイスデータクリア
    /// </summary>
    public void ClearCallByNameVoiceData()
    {
        mbrCallByNameVoiceDataList.Clear();
    }

    public void PlaySe(HpAcbManager.eANIMATION_SE_CUE_ID eSeId)
    {
        // サウンドOFF中は再生しない
        if (!mbrSoundOn)
        {
            return;
        }
        HpUIAudioPlayer.PlayAnimationSe(eSeId);
    }

    public void PlaySeOnce(HpAcbManager.eANIMATION_SE_CUE_ID eSeId)
    {
        // サウンドOFF中は再生しない
        if (!mbrSoundOn)
        {
            return;
        }

        // 同じアニメーションで同じSEを何回も鳴らさないようにする
        var anim = GetComponent<Animation>();
        // ループ楽曲対策:現在アニメに再生済みか確認して、並列に再生されるのを防ぐ
        foreach (AnimationState animationState in anim)
        {
            // normalizedTime is the played fraction of the clip: 0 means not yet advanced, and
            // looping clips run past 1 after their first cycle. A state at 0.4 triggers the sound,
            // while one at 0 or 1.3 does not; the break limits it to one play per call even when
            // several states qualify.
            if (anim[animationState.name].normalizedTime > 0.0f &&
                anim[animationState.name].normalizedTime <= 1.0f)
            {
                HpUIAudioPlayer.PlayAnimationSe(eSeId);
                break;
            }
        }
    }

    public void PlayOutgameSe(HpAcbManager.eSE_CUE_ID eSeId)
    {
        // サウンドOFF中は再生しない
        if (!mbrSoundOn)
        {
            return;
        }
        HpUIAudioPlayer.PlaySe(eSeId);
    }

    /// <summary>
    /// The BGM, PRODUCE and EVENT methods differ only in the eBGM_TYPE they pass; each uses the
    /// current mbrFadeIn.
    /// </summary>
    public void PlayBgm(HpAcbManager.eBGM_CUE_ID eBgmId)
    {
        // サウンドOFF中は再生しない
        if (!mbrSoundOn)
        {
            return;
        }
        // すでにBGMが再生されているかどうかにかかわらず、各bgmの再生開始に設定したCueNameの楽曲再生を行う。
        HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.BGM, string.Empty, eBgmId, true, 0, mbrFadeIn);
    }

    public void PlayProduceBgm(HpAcbManager.eBGM_CUE_ID eBgmId)
    {
        // サウンドOFF中は再生しない
        if (!mbrSoundOn)
        {
            return;
        }
        // すでにBGMが再生されているかどうかにかかわらず、各bgmの再生開始に設定したCueNameの楽曲再生を行う。
        HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.PRODUCE, string.Empty, eBgmId, true, 0, mbrFadeIn);
    }

    public void PlayEventBgm(HpAcbManager.eBGM_CUE_ID eBgmId)
    {
        // サウンドOFF中は再生しない
        if (!mbrSoundOn)
        {
            return;
        }
        HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.EVENT, string.Empty, eBgmId, true, 0, mbrFadeIn);
    }

    public void PlaySystemVoice(int sIndex)
    {
        // サウンドOFF中は再生しない
        if (!mbrSoundOn)
        {
            return;
        }
        // An index at or beyond Count, such as 3 on a two-entry list, plays nothing.
        if (sIndex < mbrSystemVoiceDataList.Count)
        {
            HpAnimationSystemVoiceData pSystemVoiceData = mbrSystemVoiceDataList[sIndex];
            HpUIAudioPlayer.PlaySystemVoice(pSystemVoiceData.characterId, pSystemVoiceData.systemVoiceCueId, pSystemVoiceData.isMultiVoice);
        }
    }

    public void PlayCallByNameVoice(int sIndex)
    {
        // サウンドOFF中は再生しない
        if (!mbrSoundOn)
        {
            return;
        }
        // Entries are not removed after playing, so the same index can be replayed until
        // ClearCallByNameVoiceData is called.
        if (sIndex < mbrCallByNameVoiceDataList.Count)
        {
            HpAnimationCallByNameVoiceData pCallByNameVoiceData = mbrCallByNameVoiceDataList[sIndex];
            HpUIAudioPlayer.PlayCallByNameVoice(pCallByNameVoiceData.characterId, pCallByNameVoiceData.otherCharacterId, pCallByNameVoiceData.isMultiVoice);
        }
    }

    public void PlaySupportVoice(HpAcbManager.eSUPPORTER_VOICE_CUE_ID eCueId)
    {
        // サウンドOFF中は再生しない
        if (!mbrSoundOn)
        {
            return;
        }
        HpUIAudioPlayer.PlaySupporterVoice(eCueId);
    }

    // bgmの停止を行います
    public void StopBgm()
    {
        // Not gated by mbrSoundOn, so BGM can still be stopped while sound is off; uses the
        // fade-out time current at this call.
        HpUIAudioPlayer.StopBgm(mbrFadeOut);
    }
    // ボイスの停止を行います
    public void StopVoice()
    {
        HpUIAudioPlayer.StopVoice();
    }

    public void SetFadeInTime(float fFadeTime)
    {
        mbrFadeIn = fFadeTime;
    }

    public void SetFadeOutTime(float fFadeTime)
    {
        mbrFadeOut = fFadeTime;
    }

    /// <summary>
    /// Only sets the flag checked by the Play methods; nothing already playing is stopped by it.
    /// </summary>
    public void SetSound(bool bOn)
    {
        mbrSoundOn = bOn;
    }
}
