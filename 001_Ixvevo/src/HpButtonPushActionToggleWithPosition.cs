/*
 * Adds toggling to the positional press. Each accepted press or release also calls SwitchToggle on
 * the button stored by Init, passing the negation of the new press state, so Init must run before
 * any press.
 */
using UnityEngine;

public class HpButtonPushActionToggleWithPosition : HpButtonPushActionPosition
{
	private HpButton mbrButton;

	public HpButtonPushActionToggleWithPosition()
	{
	}

	public override void Init(HpButton pButton)
	{
		base.Init(pButton);
		mbrButton = pButton;
	}

	public override void OnButtonPressed(RectTransform pTransform)
	{
		if (!mbrIsPress)
		{
			base.OnButtonPressed(pTransform);
			mbrButton.SwitchToggle(!mbrIsPress);
		}
	}

	public override void OnButtonReleased(RectTransform pTransform)
	{
		if (mbrIsPress)
		{
			base.OnButtonReleased(pTransform);
			mbrButton.SwitchToggle(!mbrIsPress);
		}
	}
}
