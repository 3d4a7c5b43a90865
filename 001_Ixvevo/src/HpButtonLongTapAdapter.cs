/*
 * Turns a held button into repeated actions. Initialize registers the action for a normal click-up
 * and a 0.2 s hold that starts repeating. While repeating, Update runs the action every 0.1 s, or
 * every 0.02 s once held for more than 1 s, until the mouse is released.
 */
using System;

using UnityEngine;

public class HpButtonLongTapAdapter : MonoBehaviour
{
	private	const	float	c_HOLD_START_SECOND					= 0.2f;
	private	const	float	c_HOLD_BOOST_SECOND					= 1.0f;
	private	const	float	c_HOLD_EVENT_INTERVAL_DEFAULT		= 0.1f;
	private	const	float	c_HOLD_EVENT_INTERVAL_BOOST			= 0.02f;

	private System.Action mbrAction;
	private bool mbrLongTap;

	private float elapsedTime;
	private float elapsedTimeSinceLongTapStarted;

	public void Update()
	{
		if (mbrLongTap == false)
		{
			return;
		}

		if (Input.GetMouseButtonUp(0))
		{
			mbrLongTap = false;
			elapsedTimeSinceLongTapStarted = 0;
			return;
		}

		elapsedTime 						+= Time.deltaTime;
		elapsedTimeSinceLongTapStarted 		+= Time.deltaTime;

		// Example: 1.5 s into the long tap the interval is 0.02 s. At 60 fps that fires about
		// every second frame, and resetting elapsedTime to 0 drops any extra time.
		bool bbBoost = elapsedTimeSinceLongTapStarted > c_HOLD_BOOST_SECOND;
		float fHoldEventInterval = bbBoost ? c_HOLD_EVENT_INTERVAL_BOOST : c_HOLD_EVENT_INTERVAL_DEFAULT;

		if (elapsedTime >= fHoldEventInterval)
		{
			this.mbrAction();

			elapsedTime = 0;
		}
	}

	public void Initialize(HpButton pButton, Action pAction)
	{
		this.mbrAction = pAction;
		pButton.OnClickUp(this.mbrAction);
		pButton.OnHold(c_HOLD_START_SECOND, this.OnLongTapStart);
	}

	private void OnLongTapStart()
	{
		this.mbrLongTap = true;
		this.elapsedTime = 0;
		this.elapsedTimeSinceLongTapStarted = 0;
	}
}
