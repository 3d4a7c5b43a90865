/*
 * HpScreenBackToTheSaiko.cs
 * Screen of back to the saiko.
 */

using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

/// <summary>
/// HpScreenBackToTheSaiko screen class.
/// </summary>
public class HpScreenBackToTheSaiko : MonoBehaviour
{
    /// <summary>Instance pointer for reference by other scripts.</summary>
    public static HpScreenBackToTheSaiko I = null;

    /// <summary>ScrollGrid of this screen.</summary>
    public HpScrollGrid scrollGrid = null;

    /// <summary>VoiceDramas.</summary>
    private HpResponseVoiceDramas mbrVoiceDramas = null;

    /// <summary>Called when script instance wakes up.</summary>
    void Awake()
    {
        I = this;
    }

    /// <summary>Called when object is destroyed.</summary>
    void OnDestroy()
    {
        I = null;
    }

    /// <summary>Start is called on the frame when a script is enabled.</summary>
    void Start()
    {
        mbrVoiceDramas = HpScreenStoryGroup.I.responseVoiceDramas;

        // A missing or empty drama list means the period is over; an error dialog is shown and the
        // list stays hidden.
        if(mbrVoiceDramas == null || mbrVoiceDramas.voiceDramas.Count <= 0) {
            // Show an error and return to the title.
            scrollGrid.gameObject.SetActive(false);
            // The title transition is set before the dialog opens so that closing it goes to the
            // title.
            HpDialogCommonWindowBase.SetOnPopDownEnd(() => {
                HpUIManager.ReqScreen(HpDef.eSCREENPATHTYPE.TITLE,
                    HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
            });
            HpDialogCommonWindowBase.AddButton(false, "common/go_to_title", () => {
                HpDialogCommonWindowBase.Close();
            });
            HpDialogErrorMessageWindow.SetCodes("common/b_saiko_out_of_period_error");
            HpUIManager.ReqDialog(HpDef.eDIALOGPATHTYPE.ERROR_MESSAGE_WINDOW);
            // Returning without creating the grid means no list items call SetItem.
            return;
        }

        // One grid item per voice drama, in response order.
        scrollGrid.itemNumPerGroup = mbrVoiceDramas.voiceDramas.Count;
        scrollGrid.Create();
    }

    /// <summary>Set item on scrollGrid.</summary>
    /// <param name="pItem">ScrollItem.</param>
    public void SetItem(HpScreenBackToTheSaikoListItem pItem)
    {
        // Same guard as Start, since items may still call in.
        if (mbrVoiceDramas == null || mbrVoiceDramas.voiceDramas.Count <= 0) {
            return;
        }
        // The item index must be below the drama count, which holds because the grid was created
        // with that count.
        pItem.SetItemData(mbrVoiceDramas.voiceDramas[pItem.thisItem.itemIndex]);
    }
}
