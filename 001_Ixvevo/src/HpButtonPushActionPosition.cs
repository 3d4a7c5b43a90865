/*
 * Pushes a button's RectTransform down by vector2Param while it is held, and hides the Shadow
 * components found on the button and on its objectA and objectB, restoring both on release. Init
 * must run first so the shadow list is filled. mbrIsPress pairs each press with one release, so
 * the offset is added once and removed once.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class HpButtonPushActionPosition : HpButtonPushAction
{
	protected bool mbrIsPress;
	private List<Shadow> mbrShadowList = new List<Shadow>();

	public HpButtonPushActionPosition()
	{
	}

	public override void Init(HpButton pButton)
	{
		GameObject lvItemIcon = pButton.transform.gameObject;
		AddShadow(lvItemIcon);
		AddShadow(pButton.objectA);
		AddShadow(pButton.objectB);
	}

	private void AddShadow(GameObject pGo)
	{
		if (pGo == null)
			return;
		
		Shadow lvShadow = pGo.GetComponent<Shadow>();
		
		if (lvShadow == null)
			return;
		
		// The shadow is offset by the same vector the press moves the button, so a pressed button
		// lands where its shadow was drawn.
		lvShadow.effectDistance = vector2Param;
		lvShadow.effectColor = colorParam;
		mbrShadowList.Add(lvShadow);
	}

	public override void OnButtonPressed(RectTransform pTransform)
	{
		if (mbrIsPress)
			return;

		pTransform.anchoredPosition += vector2Param;
		mbrIsPress = true;
		
		for (int i = 0; i < mbrShadowList.Count; i++)
		{
			mbrShadowList[i].enabled = !mbrIsPress;
		}
	}

	public override void OnButtonReleased(RectTransform pTransform)
	{
		if (!mbrIsPress)
			return;

		mbrIsPress = false;
		pTransform.anchoredPosition -= vector2Param;

		for (int i = 0; i < mbrShadowList.Count; i++)
		{
			mbrShadowList[i].enabled = !mbrIsPress;
		}
	}
}
