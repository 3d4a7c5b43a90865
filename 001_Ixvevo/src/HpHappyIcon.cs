/*
 * Plays one of several animation states on an icon and moves its canvas between the top and main
 * UI sorting layers. Initialize must run first, because it stores the canvas and copies the
 * Animation's states, in enumeration order, into a list that PlayIcon indexes.
 */
using System.Collections.Generic;
using UnityEngine;

public class HpHappyIcon : MonoBehaviour
{
	private const string c_UI_TOP_LAYER_NAME    = "UI_top";
	private const string c_UI_MAIN_LAYER_NAME   = "UI_main";

	[SerializeField] HpUnityAnimation anim;
	[SerializeField] private int sortingOrder = 1;

	private List<AnimationState> mbrAnimStates;
	private Canvas mbrCanvas;

	public void Initialize(Canvas pCanvas)
	{
		mbrCanvas = pCanvas;
		ErrorCheck();
		InitAnimStates();
	}

	public void PlayIcon(int sIndex = 0)
	{
		// An index past the collected states, or a call before Initialize, plays nothing.
		if (mbrAnimStates != null && mbrAnimStates.Count > sIndex)
		{
			anim.Reset();
			anim.Play(null, mbrAnimStates[sIndex].name);
		}
	}

	public void SetIconLayerToTop()
	{
		mbrCanvas.overrideSorting = true;
		mbrCanvas.sortingLayerName = c_UI_TOP_LAYER_NAME;
		mbrCanvas.sortingOrder = sortingOrder;
	}

	public void SetIconLayerToMain()
	{
		mbrCanvas.overrideSorting = true;
		mbrCanvas.sortingLayerName = c_UI_MAIN_LAYER_NAME;
		mbrCanvas.sortingOrder = sortingOrder;
	}

	private void InitAnimStates()
	{
		mbrAnimStates = new List<AnimationState>();

		var lAnim = anim.objAnim;
		foreach (AnimationState state in lAnim)
		{
			mbrAnimStates.Add(state);
		}
	}

	private void ErrorCheck()
	{
	}
}
