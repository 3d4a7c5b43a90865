/*
 * Wraps one legacy Animation clip so that it can pause and resume. Stop records the clip time and
 * Play restores it. WaitAnimation pauses once for three seconds and then resumes. EndAnimation
 * runs the callback set by the mission screen and then destroys the object.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class HpScreenRhythmResultMissionCompleteEffect : MonoBehaviour 
{
	private static readonly float c_WAIT_TIME = 3.0f;

	#region Private

	public Animation	effectAnimation;

	private bool		mbrIsWaitEvenOnce = false; 
	private float 		mbrTime;
	private Action		mbrOnEndAnim;
	#endregion

	#region Private Method
	private void Start() {
	}

	public void SetOnEndAnimCallback(Action cbOnEndAnim) {
		mbrOnEndAnim = cbOnEndAnim;
	}

	public void PlayEffectAnimation() {
		effectAnimation[effectAnimation.clip.name].time = mbrTime;
		effectAnimation.Play();
	}

	public void StopEffectAnimation() {
		mbrTime = effectAnimation[effectAnimation.clip.name].time;
		effectAnimation.Stop();
	}

	/// <summary>
	/// Pauses only on the first call. The null check stops the resume when the object was destroyed
	/// during the wait.
	/// </summary>
	public void WaitAnimation() {
		if(!mbrIsWaitEvenOnce) {
			StopEffectAnimation();
			HpWait.WaitSeconds(c_WAIT_TIME, () => {
				if(this == null) {
					return;
				}
				
				PlayEffectAnimation();
			});
			mbrIsWaitEvenOnce = true;
		}
	}

	public void EndAnimation() {
		if(mbrOnEndAnim != null) {
			mbrOnEndAnim();
		}
		Destroy(gameObject);
	}
	#endregion
}
