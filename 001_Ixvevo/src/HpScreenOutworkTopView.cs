/*
 * Top-screen view: on Start it shows the my-page sprite as the background. It also displays the
 * acceptance period and the limited-outwork icon, and builds the outwork list with the given
 * count, whose items then fill themselves.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HpScreenOutworkTopView : MonoBehaviour
{
	private void Start()
	{
		this.ErrorCheck();
		HpDef.GetMypageSprite(new Action<Sprite>(HpCommonBgManager.I.ShowImageBackground));
	}

	public void SetAcceptancePeriod(string pLimitTime)
	{
		this.acceptancePeriod.text = pLimitTime;
	}

	public void SetActiveLimitedOutworkIcon(bool bIsActive)
	{
		this.limitedOutworkIcon.SetActive(bIsActive);
	}

	public void CreateList(int sCount)
	{
		this.outworkList.itemNum = sCount;
		this.outworkList.Create();
	}

	private void ErrorCheck()
	{
	}

	public Text acceptancePeriod;

	public GameObject limitedOutworkIcon;

	public HpSimpleList outworkList;
}
