using System;
using UnityEngine;

/// <summary>
/// HpAnimPlayer の1キー. 対象オブジェクトの値を tweenFrom から tweenTo へ補間する.
/// One key of an HpAnimPlayer: after animDelay it tweens theObject from tweenFrom to tweenTo (swapped
/// when isReverse) over animDuration, as animType says; the eased value comes from an HpValueAnimator
/// (easeType, animEase).
/// </summary>
[Serializable]
public class HpAnimKey
{
	public GameObject				theObject		= null;
	public HpAnimPlayer.eANIMTYPE	animType		= HpAnimPlayer.eANIMTYPE.MOVE;
	public HpAnimPlayer.eEASETYPE	easeType		= HpAnimPlayer.eEASETYPE.EASE_OUT;
	public float					animEase		= 1.0f;
	public float					animDelay		= 0.0f;
	public float					animDuration	= 0.0f;
	public bool						isReverse		= false;
	public Vector4					tweenFrom		= Vector4.zero;
	public Vector4					tweenTo			= Vector4.zero;

	private enum eSTATE { IDLE, WAIT, RUN, END }

	[NonSerialized] private eSTATE			mbrState		= eSTATE.IDLE;
	[NonSerialized] private HpValueAnimator	mbrAnimator		= null;
	[NonSerialized] internal Action			mbrOnEnter		= null;
	[NonSerialized] private Action			mbrOnEnd		= null;

	/// <summary>
	/// キー終了時に実行するデリゲートを設定する.
	/// Sets the action run each time this key's tween ends (null clears it).
	/// </summary>
	public void OnEndTween( Action cbOnEnd )
	{
		mbrOnEnd = cbOnEnd;
	}

	/// <summary>
	/// キーの複製を作成する. 再生状態は複製しない.
	/// Returns a copy of the key's settings; the callbacks are copied only when bCopyCallback is true.
	/// </summary>
	public HpAnimKey Copy( bool bCopyCallback )
	{
		HpAnimKey pKey = new HpAnimKey
		{
			theObject		= theObject,
			animType		= animType,
			easeType		= easeType,
			animEase		= animEase,
			animDelay		= animDelay,
			animDuration	= animDuration,
			isReverse		= isReverse,
			tweenFrom		= tweenFrom,
			tweenTo			= tweenTo,
		};

		if( bCopyCallback == true )
		{
			pKey.mbrOnEnter	= mbrOnEnter;
			pKey.mbrOnEnd	= mbrOnEnd;
		}

		return	pKey;
	}

	internal bool IsEnd()
	{
		return	mbrState == eSTATE.END;
	}

	internal void Rewind( bool bArm )
	{
		mbrState	= bArm ? eSTATE.WAIT : eSTATE.IDLE;
		mbrAnimator	= null;
	}

	/// <summary>
	/// 再生開始時の値を対象に反映する. Applies the value the key starts from.
	/// </summary>
	internal void ApplyFirstFrame()
	{
		Apply( isReverse ? tweenTo : tweenFrom );
	}

	/// <summary>
	/// Moves the key on to fTimeNow (seconds since PlayAll); the tween itself advances by the frame's
	/// deltaTime only when bAdvance. Returns true once the key has ended.
	/// </summary>
	internal bool Tick( float fTimeNow, bool bAdvance )
	{
		if( mbrState == eSTATE.WAIT && fTimeNow >= animDelay )
		{
			mbrState	= eSTATE.RUN;
			mbrAnimator	= new HpValueAnimator();
			mbrAnimator.AnimateVec4( isReverse ? tweenTo : tweenFrom, isReverse ? tweenFrom : tweenTo, animDuration, easeType, animEase );

			if( mbrOnEnter != null )
			{
				mbrOnEnter();
			}
			// The enter callback may have reset the key.
			if( mbrState != eSTATE.RUN )
			{
				return	mbrState == eSTATE.END;
			}
		}

		if( mbrState == eSTATE.RUN )
		{
			// A zero-length tween ends at once, even on the frame PlayAll is called.
			if( bAdvance == true || animDuration <= 0.0f )
			{
				mbrAnimator.MainUpdate();
			}
			Apply( mbrAnimator.GetResultVec4() );

			if( mbrAnimator.IsEnd() == true )
			{
				mbrState	= eSTATE.END;

				if( mbrOnEnd != null )
				{
					mbrOnEnd();
				}
				return	true;
			}
		}

		return	mbrState == eSTATE.END;
	}

	private void Apply( Vector4 vValue )
	{
		if( theObject == null )
		{
			return;
		}

		Transform pTrans = theObject.transform;

		switch( animType )
		{
		case HpAnimPlayer.eANIMTYPE.MOVE:
			pTrans.localPosition	= vValue;
			break;

		case HpAnimPlayer.eANIMTYPE.SCALE:
			pTrans.localScale		= vValue;
			break;

		case HpAnimPlayer.eANIMTYPE.ROTATE:
			pTrans.localEulerAngles	= vValue;
			break;

		case HpAnimPlayer.eANIMTYPE.ALPHA:
			// x holds the alpha. A CanvasGroup fades the whole subtree, else the Graphic's own color.
			CanvasGroup pGroup = theObject.GetComponent<CanvasGroup>();
			if( pGroup != null )
			{
				pGroup.alpha = vValue.x;
			}
			else
			{
				UnityEngine.UI.Graphic pGraphic = theObject.GetComponent<UnityEngine.UI.Graphic>();
				if( pGraphic != null )
				{
					Color cColor	= pGraphic.color;
					cColor.a		= vValue.x;
					pGraphic.color	= cColor;
				}
			}
			break;

		case HpAnimPlayer.eANIMTYPE.COLOR:
			UnityEngine.UI.Graphic pTarget = theObject.GetComponent<UnityEngine.UI.Graphic>();
			if( pTarget != null )
			{
				pTarget.color = vValue;
			}
			break;
		}
	}
}
