/*
 * One stage of the limit-break presentation, made of a legacy Animation plus image slots for card
 * art and for the before and after count numbers, with an optional audio event. The controller
 * fills the images with InitAnimationCardData, may add a voice, calls Play, polls IsPlaying, can
 * call Skip and hides the item with SetDisable.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpLimitBreakAnimationItem : MonoBehaviour
{
    public Animation thisAnimation;
    public HpAnimationAudioEvent animationAudioEvent;
    public Image[] cardImages;
    public Image[] prevLimitBreakCounts;
    public Image[] afterLimitBreakCounts;

    /// <summary>
    /// アニメーションの初期データ.
    /// </summary>
    public void InitAnimationCardData(Sprite pCardImage, Sprite pPrevCount, Sprite pAfterCount)
    {
        // A null card sprite leaves the existing art in place, but the count sprites are assigned
        // even when null.
        if (pCardImage != null)
        {
            for (int i = 0; i < cardImages.Length; i++)
            {
                cardImages[i].sprite = pCardImage;
                cardImages[i].SetNativeSize();
            }
        }

        for (int i = 0; i < prevLimitBreakCounts.Length; i++)
        {
            prevLimitBreakCounts[i].sprite = pPrevCount;
        }

        for (int i = 0; i < afterLimitBreakCounts.Length; i++)
        {
            afterLimitBreakCounts[i].sprite = pAfterCount;
        }

        // Clears voice data on every init so voices queued for an earlier card are not replayed;
        // AddSystemVoice must therefore come after this.
        if (animationAudioEvent != null)
        {
            animationAudioEvent.ClearSystemVoiceData();
            animationAudioEvent.ClearCallByNameVoiceData();
        }
    }

    /// <summary>
    /// 再生中か.
    /// </summary>
    /// <returns>再生中 true.</returns>
    public bool IsPlaying()
    {
        return thisAnimation.isPlaying;
    }

    /// <summary>
    /// 再生.
    /// </summary>
    public void Play()
    {
        // An inactive item is only activated here; Play is called on the Animation only when the
        // item was already active.
        if (gameObject.activeSelf == false)
        {
            gameObject.SetActive(true);
        }
        else
        {
            thisAnimation.Play();
        }
    }

    /// <summary>
    /// スキップ.
    /// </summary>
    public void Skip()
    {
        // Moves every state to its end so the clip finishes and IsPlaying turns false.
        foreach (AnimationState lState in thisAnimation)
        {
            lState.time = lState.length;
        }
    }

    /// <summary>
    /// 無効化.
    /// </summary>
    public void SetDisable()
    {
        gameObject.SetActive(false);
    }

    public void AddSystemVoice(int sCharacterId, HpAcbManager.eSYSTEM_VOICE_CUE_ID eCueId)
    {
        if (animationAudioEvent != null)
        {
            // The voice data is added only when the request's callback runs, which may happen
            // after Play.
            HpUIAudioPlayer.RequestSystemVoice(sCharacterId,  () =>
            {
                animationAudioEvent.AddSystemVoiceData(sCharacterId, eCueId, false);
            },
            "HpLimitBreakAnimationItem");
        }
    }
}
