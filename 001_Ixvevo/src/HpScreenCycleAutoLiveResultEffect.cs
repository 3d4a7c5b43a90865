/*
 * Shows the roulette outcome. From the percent it chooses an effect tier and a stop sound, shows
 * the matching percent sprite, then activates the object and plays the sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HpScreenCycleAutoLiveResultEffect : MonoBehaviour
{
    private const int c_RICH_EFFECT_BORDER_PERCENT = 120;
    private const int c_NORMAL_EFFECT_BORDER_PERCENT = 100;
    
    [SerializeField]
    private Image percentImage;
    
    [SerializeField]
    private GameObject richEffect;
		
    [SerializeField]
    private GameObject normalEffect;

    [SerializeField]
    private List<HpRouletteItemSprite> itemSprites;

    /// <summary>
    /// Kept between calls, so a low percent after a higher one keeps the earlier call's cue.
    /// </summary>
    private HpAcbManager.eANIMATION_SE_CUE_ID mbrStopRouletteSe = HpAcbManager.eANIMATION_SE_CUE_ID.UI_COMBILIVE_007;
    
    public void ShowEffect(int sPercent)
    {
        NullCheck();
        
        InitializeComponentsState(sPercent);
        
        gameObject.SetActive(true);
        HpUIAudioPlayer.PlayAnimationSe(mbrStopRouletteSe);
    }

    private void InitializeComponentsState(int sPercent)
    {
        // Example: 120 or more gives the rich effect and cue 005, and 100 to 119 gives the normal
        // effect and cue 006. Below 100 no effect object is activated and the cue is left as it
        // was.
        if (sPercent >= c_RICH_EFFECT_BORDER_PERCENT)
        {
            richEffect.SetActive(true);
            mbrStopRouletteSe = HpAcbManager.eANIMATION_SE_CUE_ID.UI_COMBILIVE_005;
        }
        else if(sPercent >= c_NORMAL_EFFECT_BORDER_PERCENT)
        {
            normalEffect.SetActive(true);
            mbrStopRouletteSe = HpAcbManager.eANIMATION_SE_CUE_ID.UI_COMBILIVE_006;
        }
        
        // Uses the first entry whose probPercent equals the value; if none matches, the sprite is
        // left unchanged.
        for (int i = 0; i < itemSprites.Count; i++)
        {
            var sItemSprite = itemSprites[i];
            if (sItemSprite.probPercent == sPercent)
            {
                percentImage.sprite = sItemSprite.percentageSprite;
                break;
            }
        }
    }

    private void NullCheck()
    {
    }
}
