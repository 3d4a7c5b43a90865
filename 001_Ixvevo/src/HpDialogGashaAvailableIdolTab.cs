/*
 * A tab button whose look the dialog switches between default and selected. SetAppearance sets the
 * sprite, the text colour and every Outline on the text, fetched once. It mirrors the image 180
 * degrees about Y when flipping, and otherwise resets rotation so a reused tab is unflipped.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpDialogGashaAvailableIdolTab : MonoBehaviour
{
	[SerializeField]
	private Image	thisImage	= null;
	[SerializeField]
	private HpButtonEX	thisButton	= null;
	[SerializeField]
	private Text	thisText	= null;

	private Outline[]	mbrThisOutlines	= null;

	//------------------------------

	public void SetData(string text, System.Action onClickUp)
	{
		thisText.text	= text;
		thisButton.OnClickUp(onClickUp);
	}

	//------------------------------

	public void SetAppearance(Sprite tabSprite, bool doFlipping, Color textColor, Color outlineColor)
	{
		thisImage.sprite	= tabSprite;
		thisText.color		= textColor;

		if(mbrThisOutlines == null)
		{
			mbrThisOutlines	= thisText.GetComponents<Outline>();
		}
		for(int i = 0; i < mbrThisOutlines.Length; ++i)
		{
			mbrThisOutlines[i].effectColor	= outlineColor;
		}

		// 反転するかしないか
		if(doFlipping)
		{
			thisImage.transform.localRotation	= Quaternion.Euler(0f, 180f, 0f);
		}
		else
		{
			thisImage.transform.localRotation	= Quaternion.Euler(0f, 0f, 0f);
		}
	}
}
