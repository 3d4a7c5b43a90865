/*
 * Starts the PRODUCE BGM cue with a one-second fade-in whenever this loading screen appears, and
 * forwards the loader's progress to the progress display every frame.
 */
using UnityEngine;

public class HpScreenLoadingLivePreparation : MonoBehaviour {

	private const float c_BGM_FADE_IN_TIME = 1.0f;

	public HpScreenCommonLoadingProgress loadingProgress;
	public HpScreenLoading thisScreenLoading;

	bool mbrInitialized;
	
	// Use this for initialization
	void Start () {
		ErrorCheckPublicObject();
		mbrInitialized = true;

		HpUIAudioPlayer.PlayBgmAfterLoading(
			HpUIAudioPlayer.eBGM_TYPE.PRODUCE,
			this.gameObject.name,
			HpAcbManager.eBGM_CUE_ID.UI_LOADAUDIENCE1,
			true,
			0,
			c_BGM_FADE_IN_TIME);
	}

	void Update () {

		var progress = thisScreenLoading.loadingProgress;
		loadingProgress.SetProgress(progress);
	}

	void OnEnable () 
	{
		// Unity runs OnEnable before the first Start, so the flag keeps the first activation from
		// starting the BGM twice; later re-enables replay it here.
		if(mbrInitialized)
		{
			HpUIAudioPlayer.PlayBgmAfterLoading(
				HpUIAudioPlayer.eBGM_TYPE.PRODUCE,
				this.gameObject.name,
				HpAcbManager.eBGM_CUE_ID.UI_LOADAUDIENCE1,
				true,
				0,
				c_BGM_FADE_IN_TIME);
		}
	}

	#region private method
	//-----------------------------------------------------------------------
	// private
	private void ErrorCheckPublicObject()
	{
	}
	#endregion
}
