/*
 * Trust level-up dialog. A caller sets the reached level through the static SetTrustLevel. Init
 * then fills the texts and collects the master characters of idols whose trust level equals that
 * level and whose level-up flag is set.
 */
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using static OrDef;

public class HpDialogWorkGroupTrustLevelUp : HpDialogReleasedStoryBase
{
    [SerializeField]
    private Text textTitle;

    [SerializeField]
    private Text textDescription;

    [SerializeField]
    private Text textHowToConfirm;

    /// <summary>
    /// Defaults to 1 until SetTrustLevel is called. Being static, the last value carries over to
    /// later dialogs.
    /// </summary>
    private static int s_LEVEL = 1;


    public static void SetTrustLevel(int sTrustLevel)
    {
        s_LEVEL = sTrustLevel;
    }

    protected override void Init()
    {
        SetTexts();

        // The matching idols' master characters go into the inherited mbrMasterCharacters list.
        mbrMasterCharacters = HpScreenWorkGroup.LoadIdolModelsByLocal().Where(IsLeveUpped).Select(pIdolModel => pIdolModel.GetMstChara()).ToList();
    }

    private bool IsLeveUpped(HpWorkPartIdolModel pIdolModel)
    {
        var userChar = pIdolModel.GetUserCharacter();
        // Both conditions must hold: the current trust level equals the stored level, and the idol
        // is flagged as having leveled up.
        var isLvUppedChar = userChar.GetTrustLevel() == s_LEVEL;
        var isLvUpped = pIdolModel.GetIsTrustLevelUpped();

        return isLvUppedChar && isLvUpped;
    }

    private void SetTexts()
    {
        // Level 1 uses its own template, with the level as {0} and the color code as {1}. Other
        // levels pass the level twice, as {0} and {1}, with the color as {2}.
        if(s_LEVEL == 1)
        {
            string message = HpLocalizeManager.GetMessage("work/trust_level_up_description_1").message;
            textDescription.text = string.Format(message, s_LEVEL, "#0066ff");

        }
        else
        {
            string message = HpLocalizeManager.GetMessage("work/trust_level_up_description").message;
            textDescription.text = string.Format(message, s_LEVEL, s_LEVEL, "#0066ff");
        }

        textHowToConfirm.text = HpLocalizeManager.GetMessage("common/can_confirm_by_story").message;
    }
}
