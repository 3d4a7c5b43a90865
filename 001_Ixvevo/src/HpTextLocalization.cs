/*
 * Applies the same lookup as the TextMeshPro variant to a legacy uGUI Text component.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 旧uGUIのText用
/// </summary>
[ExecuteInEditMode()]
[RequireComponent(typeof(Text))]
public class HpTextLocalization : HpTextLocalizationBase {

	public override void SetCode(string pCode)
	{
		// Stored before the lookup so that an unknown code is still kept for later refreshes.
		this.code = pCode;
		HpLocalizeMessage message = HpLocalizeManager.GetMessage(this.code);

		Text text = GetComponent<Text>();
		if(message == null)
		{
			text.text = string.Empty;
			return;
		}
		text.text = message.message;

		// Only positive sizes override; the default -1 keeps the size set on the Text component.
		if(message.fontSize > 0)
		{
			text.fontSize = message.fontSize;
		}
	}
}
