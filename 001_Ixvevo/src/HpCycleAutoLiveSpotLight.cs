/*
 * Swings a spotlight about its Z axis through a per-frame state machine. FadeIn turns it from the
 * start angle to the maximum, and then it loops between the maximum and minimum along a curve.
 * FadeOut brings it back to the start angle and schedules Lottery after a set delay. Lottery snaps
 * the light to the lottery start angle and sweeps it to the end angle, optionally with a delayed
 * SE. All states share one elapsed time that each transition resets, and NONE leaves the light
 * where it stopped.
 */
using UnityEngine;

/// <summary>
/// CycleAutoLiveのスポットライト
/// </summary>
public class HpCycleAutoLiveSpotLight : MonoBehaviour
{
	/// <summary>
	/// 状態
	/// </summary>
	private enum eSTATE
	{
		FADEIN,
		LOOP,
		FADEOUT,
		LOTTERY,
		NONE,
	}

	//	SE開始のディレイ
	private const float c_LOTTERY_SOUND_DELAY											= 0.5f;

    #region Editer Values

	//	FadeIn -------------------	
	[Header("FADEIN")]
	[SerializeField]
	private float						fadeInTime;										//	FadeInにかかる時間
	
	[SerializeField]
	private float						rotateInit;										//	FadeInのスタート角度
	
	//	Loop ---------------------	
	[SerializeField]
	[Header("LOOP")]
	private float						loopTime;										//	Loopアニメ時間	
	
	[SerializeField]
	private AnimationCurve				loopAnimCurve;									//	Loopアニメカーブ
	
	[SerializeField]
	private float						rotateMax;										//	Loop中のスポットライトが向く最大角度
	
	[SerializeField]
	private float						rotateMin;										//	Loop中のスポットライトが向く最小角度
	
	//	FadeOut ------------------	
	[SerializeField]
	[Header("FADEOUT")]
	private float						fadeOutTime;									//	FadeOutアニメ時間
	
	//	Lottery ------------------	
	[Header("LOTTERY")]
	[SerializeField]
	private float						lotteryStartDelay;								//	Lottery演出開始までの待ち時間

	[SerializeField]
	private float						lotteryTime;									//	Lotteryアニメ時間
	
	[SerializeField]
	private float						lotteryStart;									//	Lottery演出開始角度
	
	[SerializeField]
	private float						lotteryEnd;										//	Lottery演出終了角度
	
	[SerializeField]
	private AnimationCurve				lotteryAnimCurve;								//	Lotteryアニメカーブ

	[SerializeField]
	private bool						playLotterySound;								// 抽選SEを再生するかどうか

	#endregion

	//	内部変数
	private eSTATE						mbrState											= eSTATE.NONE;
	private float						mbrElapsedTime;
	private float						mbrRotationFadeOutStart;

	void Update()
	{
		// Time accrues even in NONE; each state entry clears it so that every step measures from
		// its own start.
		mbrElapsedTime		+= Time.deltaTime;

		switch (mbrState)
		{
			case eSTATE.FADEIN:		FadeInUpdate();			break;
			case eSTATE.LOOP:		LoopUpdate();			break;
			case eSTATE.FADEOUT:	FadeOutUpdate();		break;
			case eSTATE.LOTTERY:	LotteryUpdate();		break;
		}
	}


	public void FadeIn()
	{
		SetRotationZ(rotateInit);

		mbrElapsedTime		= 0f;
		mbrState			= eSTATE.FADEIN;
	}

	public void FadeOut()
	{
		// eulerAngles.z reads back in the 0 to 360 range, so an angle set as -30 is taken as 330
		// for the fade out.
		mbrRotationFadeOutStart	= transform.rotation.eulerAngles.z;
		mbrElapsedTime			= 0f;
		mbrState				= eSTATE.FADEOUT;
	}

	public void Lottery()
	{
		PlayLotterySound();
		SetRotationZ(lotteryStart);

		mbrElapsedTime			= 0f;
		mbrState				= eSTATE.LOTTERY;
	}

	#region Updates
	private void FadeInUpdate()
	{
		float raito			= mbrElapsedTime / fadeInTime;
		// Mathf.Lerp clamps the ratio to 1, so an overshooting last frame still lands exactly on
		// rotateMax.
		float rotate		= Mathf.Lerp(rotateInit, rotateMax, raito);

		SetRotationZ(rotate);
		
		if(raito >= 1f)
		{
			mbrElapsedTime	= 0f;
			mbrState		= eSTATE.LOOP;
		}
	}

	private void LoopUpdate()
	{
		float raito			= mbrElapsedTime / loopTime;
		float raitoCurve	= loopAnimCurve.Evaluate(raito);
		// The curve's output picks the angle between max and min; for example, a curve value of
		// 0.5 with max 30 and min -30 gives 0.
		float rotate		= Mathf.Lerp(rotateMax, rotateMin, raitoCurve);

		SetRotationZ(rotate);

		if(raito >= 1f)
		{
			// Resetting the time restarts the curve, so the loop repeats until FadeOut changes the
			// state.
			mbrElapsedTime	= 0f;
		}
	}

	private void FadeOutUpdate()
	{
		float raito			= mbrElapsedTime / fadeOutTime;
		float rotate		= Mathf.Lerp(mbrRotationFadeOutStart, rotateInit, raito);
		SetRotationZ(rotate);

		if(raito >= 1f)
		{
			// Lottery runs after the delay, and NONE holds the angle still until then.
			HpWait.WaitSeconds(lotteryStartDelay, Lottery);
			mbrState		= eSTATE.NONE;
		}
	}

	private void LotteryUpdate()
	{
		float raito			= mbrElapsedTime / lotteryTime;
		float raitoCurve	= lotteryAnimCurve.Evaluate(raito);
		float rotate		= Mathf.Lerp(lotteryStart, lotteryEnd, raitoCurve);
		SetRotationZ(rotate);

		if(raito >= 1f)
		{
			mbrState		= eSTATE.NONE;
		}
	}
	#endregion

	private void PlayLotterySound()
	{
		if (!playLotterySound)
		{
			return;
		}

		// The SE starts half a second after the sweep starts.
		HpWait.WaitSeconds(c_LOTTERY_SOUND_DELAY, () => 
		{
			//	SEを鳴らす
			HpUIAudioPlayer.PlayAnimationSe(HpAcbManager.eANIMATION_SE_CUE_ID.UI_COMBILIVE_004, false, false, 0f, HpAnimPlayer.eEASETYPE.EASE_OUT, 1f);
		});
	}

	private void SetRotationZ(float fValue)
	{
		Vector3 currentRorate 	= transform.rotation.eulerAngles;
		currentRorate.z			= fValue;
		// Only Z changes; the X and Y Euler angles are carried over from the current rotation.
		transform.rotation		= Quaternion.Euler(currentRorate);
	}
}
