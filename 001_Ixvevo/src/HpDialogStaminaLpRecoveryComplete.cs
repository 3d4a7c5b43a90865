/*
 * Shows the result of a stamina or LP recovery. SetParams stores the type and before and after
 * values in statics, and Start renders them with a localized title and message. OK and close both
 * simply close the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogStaminaLpRecoveryComplete : MonoBehaviour
{
	public Text					titleText;
	public Text					descriptionText;
	public Text					recoveryTargetText;
	public Text					beforeValueText;
	public Text					afterValueText;

	public HpButtonEX			closeButton;
	public HpButtonEX			okButton;
	public HpDialog				thisDialog;

	private static HpDef.eRECOVERY_TYPE s_RecoveryType;
	private static int s_ValueBefore;
	private static int s_ValueAfter;

	private void Start()
	{
		okButton.OnClickUp(thisDialog.CloseDialog);
		closeButton.OnClickUp(thisDialog.CloseDialog);

 		string titleString		= HpDef.GetRecoveryTargetString(s_RecoveryType);
		string titleMsg			= HpLocalizeManager.GetMessage("common/confirm_recovery").message;
		titleText.text			= string.Format(titleMsg, titleString);

		string completeMessage	= HpLocalizeManager.GetMessage("common/recovery_complete").message;
		descriptionText.text	= string.Format(completeMessage, titleString);

		// The recovery target name doubles as the label next to the values.
		recoveryTargetText.text	= titleString;
		beforeValueText.text	= s_ValueBefore.ToString();
		afterValueText.text		= s_ValueAfter.ToString();
	}

	/// <summary>
	/// Must run before the dialog is created, since Start reads these values once.
	/// </summary>
	public static void SetParams(HpDef.eRECOVERY_TYPE eRecoveryType, int valueBefore, int valueAfter)
	{
		s_RecoveryType = eRecoveryType;
		s_ValueBefore = valueBefore;
		s_ValueAfter = valueAfter;
	}
}
