/*
 * Fills a TextMeshPro component with the localized message for its code, in the editor too; the
 * base class reapplies the code on Awake and OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// TextMeshPro用
/// </summary>
[ExecuteInEditMode()]
[RequireComponent(typeof(TMPro.TextMeshProUGUI))]
public class HpTMProLocalization : HpTextLocalizationBase {

	public override void SetCode(string pCode)
	{
		// The code is stored even when unknown, so GetCode and later refreshes use it.
		this.code = pCode;
		HpLocalizeMessage message = HpLocalizeManager.GetMessage(this.code);

		TMPro.TextMeshProUGUI text = GetComponent<TMPro.TextMeshProUGUI>();
		// A missing message, or no manager instance, leaves the text blank.
		if(message == null)
		{
			text.text = string.Empty;
			return;
		}
		text.text = message.message;

		// Only positive sizes override the size, so the default -1 leaves the component's size
		// unchanged.
		if(message.fontSize > 0)
		{
			text.fontSize = message.fontSize;
		}
	}
}
