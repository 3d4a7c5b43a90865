/*
 * HpScreenAreaQuestSelectMotif.cs
 * Area quest select motif class.
 */

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Area quest select.
/// </summary>
public class HpScreenAreaQuestSelectMotif : MonoBehaviour
{
    /// <summary>View image.</summary>
    public Image motif = null;

    /// <summary>Image gold on</summary>
    public Sprite imageGoldOn = null;

    /// <summary>Image gold off</summary>
    public Sprite imageGoldOff = null;

    /// <summary>Image rainbow on</summary>
    public Sprite imageRainbowOn = null;

    /// <summary>Image rainbow off</summary>
    public Sprite imageRainbowOff = null;

    /// <summary>Called when start.</summary>
    void Start()
    {
    }

    /// <summary>Set Sprite.</summary>
    /// <param name="bIsClear">Whether cleared.</param>
    /// <param name="bIsSpecial">Whether special mission.</param>
    public void SetSprite(bool bIsClear = false, bool bIsSpecial = false)
    {
        // Special missions use the rainbow pair, others the gold pair; each pair has a cleared and
        // an uncleared sprite.
        if (bIsSpecial) {
            if (bIsClear) {
                motif.sprite = imageRainbowOn;
            } else {
                motif.sprite = imageRainbowOff;
            }
        } else {
            if (bIsClear) {
                motif.sprite = imageGoldOn;
            } else {
                motif.sprite = imageGoldOff;
            }
        }
    }
}
