/*
 * HpScreenBackToTheSaikoListItem.cs
 * List item of back to the saiko.
 */

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HpScreenBackToTheSaikoList Item.
/// </summary>
public class HpScreenBackToTheSaikoListItem : MonoBehaviour
{
    /// <summary>Item of this screen.</summary>
    public HpScrollItem thisItem = null;

    /// <summary>Thumbnail image.</summary>
    public Image voiceImage = null;

    /// <summary>Text View end at.</summary>
    public Text V_END_AT = null;

    /// <summary>Image of new.</summary>
    public Image newIcon = null;

    /// <summary>Dialog of VoiceDrama.</summary>
    public HpButtonEX reqDialogButton = null;

    /// <summary>Voice drama data.</summary>
    private HpResponseVoiceDrama mbrVoiceDrama = null;

    /// <summary>Start is called on the frame when a script is enabled.</summary>
    void Start()
    {
        // Data is pulled from the screen, which must already have its drama list loaded.
        SetItemData();
        reqDialogButton.OnClickUp(() => {
            // A tap that ends a drag opens nothing.
            if (!thisItem.IsMoved()) {
                // Request dialog.
                mbrVoiceDrama.isNew = false;
                // The new mark is cleared on the shared drama object, so the change stays while
                // that response is kept.
                newIcon.gameObject.SetActive(mbrVoiceDrama.isNew);
                HpDialogBackToTheSaiko.SetInputParameter(mbrVoiceDrama.id);
                HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.BACK_TO_THE_SAIKO);
            }
        });
    }

    /// <summary>Set this voiceDrama data.</summary>
    /// <param name="pVoiceDrama">Data.</param>
    public void SetItemData(HpResponseVoiceDrama pVoiceDrama)
    {
        // End time is a Unix timestamp formatted with the detailed date format.
        V_END_AT.text = HpDef.ConvertUnixTimeToString(pVoiceDrama.endAt, HpDef.s_DATE_FORMAT_DETAIL);
        voiceImage.sprite = HpScreenStoryGroup.I.GetPooledSprite(pVoiceDrama.thumbnailImagePath);
        voiceImage.SetNativeSize();
        newIcon.gameObject.SetActive(pVoiceDrama.isNew);
        // Stored last; the click handler reads it.
        mbrVoiceDrama = pVoiceDrama;
    }

    /// <summary>Set Item Data.</summary>
    private void SetItemData()
    {
        // Notify voiceDrama data.
        HpScreenBackToTheSaiko.I.SetItem(this);
    }
}
