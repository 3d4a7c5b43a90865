/*
 * Registers the screen with the UI manager on Start, reparents it under the UI root, and can play
 * a slide-in animation. On destroy it may unload registered assets and fade out the BGM, and it
 * always unloads animation sound effects. The back key runs a registered callback, or shows the
 * game quit dialog when none is set.
 */
using UnityEngine;

public class HpScreen : MonoBehaviour
{
	public bool unloadAssetClientOnDestroy = true;

	public bool isReqScreenStopBgm = false;
	public float fadeOutTime = 0.3f;
	public HpAnimPlayer animSlideIn;
	public HpAnimPlayer animSlideOut;
	public bool playOnStart = false;
    
	System.Action cbOnBackKeyPressed = null;

	public void Awake()
	{
	}

	public void Start()
	{
		if (HpUIManager.I)
		{
			transform.SetParent(HpUIManager.GetUIRoot().transform);
			HpUIManager.I.InternalRegisterCurrentScreen(this);
		}

		if (playOnStart && animSlideIn != null)
		{
			PlayStartAnimationWithBarrier(null);
		}
    }

	public void Update()
	{
	}

	public void OnDestroy()
	{
		if (unloadAssetClientOnDestroy)
		{
			HpAssetClientManager.DestroyRegisteredAssets();
		}

		if (isReqScreenStopBgm && HpUIAudioPlayer.I != null)
		{
			HpUIAudioPlayer.StopBgm(fadeOutTime);
		}

		HpUIAudioPlayer.UnloadAnimationSe();
	}

	public void OnBackKeyPressed(System.Action callback)
	{
		cbOnBackKeyPressed = callback;
	}

	public void InternalCbOnBackKeyPressed()
	{
		if(cbOnBackKeyPressed != null)
		{
			cbOnBackKeyPressed();
		}
		else
		{
			// 별도의 콜백이 설정되지 않았다면 일반적인 게임 종료 처리로.
			HpDef.ShowGameQuitDialog();
		}
	}

	public void PlayStartAnimationWithBarrier(System.Action callback)
	{
		if (animSlideIn == null)
		{
			if (callback != null)
			{
				callback();
			}

			return;
		}

		animSlideIn.ResetAll();

		// The manager's startAnimDelay is added to every key before playing and subtracted again
		// once all keys end, so repeated plays do not stack delay. For example, a delay of 0.2
		// raises each key's delay by 0.2 and then lowers it by 0.2.
		HpDef.AddDelayToAnimKeys(animSlideIn, HpUIManager.I.startAnimDelay);

		HpUIManager.EnableTopBarrier(true);
		
		animSlideIn.SetOnEndAll(()=>{
			HpDef.AddDelayToAnimKeys(animSlideIn, -1.0f * HpUIManager.I.startAnimDelay);

			HpUIManager.EnableTopBarrier(false);
			
			if (callback != null)
			{
				callback();
			}
		});

		animSlideIn.PlayAll();
	}
}
