/*
 * Tweens up to four floats from a start value to an end value over a duration, using an ease-in or
 * ease-out power curve. A caller starts a tween with one of the Animate methods, calls MainUpdate
 * once per frame to move time forward by Time.deltaTime, and reads the current value with a
 * GetResult method; narrower inputs are padded with zeros. When time reaches the duration, the
 * result lands exactly on the target, the animator stops and the end callback runs.
 */
using UnityEngine;
using System;

public class HpValueAnimator
{
	private float	mbrTimeNow		= 0.0f;
	private float	mbrDuration		= 0.0f;
	/// <summary>
	/// True while a tween runs; Animate calls are ignored until it ends or Stop is called.
	/// </summary>
	private bool	mbrBeginAnim	= false;

	private System.Action	mbrOnAnimEnd;

	private Vector4 				mbrSrcVec	 	= Vector4.zero;
	private Vector4 				mbrDstVec 		= Vector4.zero;
	private float					mbrEaseVal		= 1.0f;
	private HpAnimPlayer.eEASETYPE	mbrEaseType		= HpAnimPlayer.eEASETYPE.EASE_OUT;

	private Vector4 				mbrResultVec 	= Vector4.zero;

	public HpValueAnimator()
	{
	}

	public void	MainUpdate()
	{
		if( mbrBeginAnim == true )
				{
					mbrTimeNow += Time.deltaTime;

					bool	bbEndThisFrame	= false;

					if( mbrTimeNow >= mbrDuration )
					{
						// Clamping the time makes the last frame produce exactly the destination
						// before EndAnim resets.
						mbrTimeNow		= mbrDuration;
						bbEndThisFrame	= true;
					}

					// 時間に応じた速度を求める.
					float	blendness 	= this.TweenEase( mbrTimeNow, mbrDuration, mbrEaseVal, mbrEaseType );
					Vector4	delta		= mbrDstVec - mbrSrcVec;

					// Each component is blended in a straight line; e.g. source 0, destination 10
					// and blendness 0.75 give 7.5.
					mbrResultVec		= mbrSrcVec + blendness * delta;

					if( bbEndThisFrame == true )
					{
						EndAnim();
					}
				}
	}

	private	float	TweenEase( float fTimeNow, float fTimeDuration, float fEase, HpAnimPlayer.eEASETYPE eType )
	{
		// A duration of zero or less jumps straight to the destination on the first update.
		if( fTimeDuration <= 0.0f )
		{
			return	1.0f;
		}

		// Exponents below 1 are raised to 1, so an ease of 1 gives a straight line.
		float	ease	= Mathf.Max( 1.0f, fEase );
		float	fTime	= Mathf.Min( fTimeNow, fTimeDuration );

        switch ( eType )
        {
            case HpAnimPlayer.eEASETYPE.EASE_IN:
                return	Mathf.Pow( ( fTime / fTimeDuration ), ease );

            case HpAnimPlayer.eEASETYPE.EASE_OUT:
            default:
                // Any type other than EASE_IN uses ease-out. Example with ease 4 at half the
                // duration: ease-out gives 1 - 0.5^4 = 0.9375, and ease-in would give 0.0625.
                return	1.0f - Mathf.Pow( ( 1.0f-fTime /fTimeDuration ), ease );
        }
	}

	private void	EndAnim()
	{
		// State is reset before the callback runs, so the callback can start a new tween.
		mbrBeginAnim		= false;
		mbrTimeNow			= 0.0f;

		if( mbrOnAnimEnd != null )
		{
			mbrOnAnimEnd();
		}
	}

	public	void	AnimateVec4( Vector4 vSrc, Vector4 vDst, float fDuration, HpAnimPlayer.eEASETYPE eEaseType=HpAnimPlayer.eEASETYPE.EASE_OUT, float fEaseVal=4.0f )
	{
		// A call made while a tween runs is dropped rather than restarting the tween.
		if( mbrBeginAnim == false )
		{
			mbrSrcVec			= vSrc;
			mbrDstVec			= vDst;
			mbrTimeNow			= 0.0f;
			mbrDuration			= fDuration;
			mbrEaseType			= eEaseType;
			mbrEaseVal			= fEaseVal;
			mbrBeginAnim		= true;
			// The result starts at the source, so reads before the first update return the source.
			mbrResultVec		= mbrSrcVec;
		}
	}

	public void AnimateVec3( Vector3 vSrc, Vector3 vDst, float fDuration, HpAnimPlayer.eEASETYPE eEaseType=HpAnimPlayer.eEASETYPE.EASE_OUT, float fEaseVal=4.0f )
	{
		Vector4	vSrcV4	= new Vector4( vSrc.x, vSrc.y, vSrc.z, 0.0f );
		Vector4	vDstV4	= new Vector4( vDst.x, vDst.y, vDst.z, 0.0f );

		this.AnimateVec4( vSrcV4, vDstV4, fDuration, eEaseType, fEaseVal );
	}

	public void AnimateVec2( Vector2 vSrc, Vector2 vDst, float fDuration, HpAnimPlayer.eEASETYPE eEaseType=HpAnimPlayer.eEASETYPE.EASE_OUT, float fEaseVal=4.0f )
	{
		Vector4	vSrcV4	= new Vector4( vSrc.x, vSrc.y, 0.0f, 0.0f );
		Vector4	vDstV4	= new Vector4( vDst.x, vDst.y, 0.0f, 0.0f );

		this.AnimateVec4( vSrcV4, vDstV4, fDuration, eEaseType, fEaseVal );
	}

	public void Animate( float fSrc, float fDst, float fDuration, HpAnimPlayer.eEASETYPE eEaseType=HpAnimPlayer.eEASETYPE.EASE_OUT, float fEaseVal=4.0f )
	{
		Vector4	vSrcV4	= new Vector4( fSrc, 0.0f, 0.0f, 0.0f );
		Vector4	vDstV4	= new Vector4( fDst, 0.0f, 0.0f, 0.0f );

		this.AnimateVec4( vSrcV4, vDstV4, fDuration, eEaseType, fEaseVal );
	}

	public Vector4 GetResultVec4()
	{
		return	mbrResultVec;
	}

	public	Vector3	GetResultVec3()
	{
		return	new Vector3( mbrResultVec.x, mbrResultVec.y, mbrResultVec.z );
	}

	public	Vector2	GetResultVec2()
	{
		return	new Vector2( mbrResultVec.x, mbrResultVec.y );
	}

	public	float	GetResultFloat()
	{
		return	mbrResultVec.x;
	}

	public bool IsEnd()
	{
		return	mbrBeginAnim == false;
	}

	/// <summary>
	/// Value Animater 動作終了時に実施するデリゲートを設定する関数.
	/// Set up Delegate that will execute at the end.
	/// </summary>
	/// <param name="cbOnEnd">Callback OnEnd.</param>
	public void SetOnEndTween( System.Action cbOnEnd )
	{
		// Replaces any earlier callback rather than adding to it.
		mbrOnAnimEnd = cbOnEnd;
	}

	/// <summary>
	/// Value Animater 動作を停止する.
	/// Set Value Animater Stop
	/// </summary>
	/// <param name="bSetValToDst">If set to <c>true</c> 値をアニメーション対象の最終値にしてから停止する false:値は動作中断時の現在値のまま.</param>
	public void Stop( bool bSetValToDst )
	{
		// Stop always runs the end callback, even when no tween was running.
		if( bSetValToDst == true ){
			mbrResultVec = mbrDstVec;
		}
		EndAnim();
	}
}
