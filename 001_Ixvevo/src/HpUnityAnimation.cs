using System;
using UnityEngine;

/// <summary>
/// UnityEngine.Animation のクリップ再生と終了通知.
/// Plays a clip of objAnim and runs the given action once, on the first frame the clip is no longer
/// playing (a looping clip never ends by itself). With playOnAwake the default clip starts in Awake.
/// </summary>
public class HpUnityAnimation : MonoBehaviour
{
	public Animation	objAnim		= null;
	public bool			playOnAwake	= true;

	private bool	mbrIsPlaying	= false;
	private string	mbrClipName		= null;
	private Action	mbrOnEnd		= null;

	private void Awake()
	{
		if( objAnim == null )
		{
			objAnim = GetComponent<Animation>();
		}

		if( playOnAwake == true )
		{
			this.Play();
		}
	}

	private void Update()
	{
		if( mbrIsPlaying == false )
		{
			return;
		}

		if( objAnim == null || mbrClipName == null || objAnim.IsPlaying( mbrClipName ) == false )
		{
			mbrIsPlaying	= false;
			Action cbOnEnd	= mbrOnEnd;
			mbrOnEnd		= null;

			// The action may start the next clip on this same component.
			if( cbOnEnd != null )
			{
				cbOnEnd();
			}
		}
	}

	/// <summary>
	/// クリップを再生する. pClipName が null なら objAnim.clip を再生する.
	/// Plays pClipName (or the default clip) and calls cbOnEnd once when it has finished. A clip that
	/// cannot be played counts as finished on the next frame.
	/// </summary>
	public void Play( Action cbOnEnd = null, string pClipName = null )
	{
		mbrOnEnd		= cbOnEnd;
		mbrIsPlaying	= true;
		mbrClipName		= pClipName;

		if( objAnim == null )
		{
			return;
		}

		if( mbrClipName == null )
		{
			if( objAnim.clip != null )
			{
				mbrClipName = objAnim.clip.name;
				objAnim.Play();
			}
		}
		else if( objAnim[ mbrClipName ] != null )
		{
			objAnim.Play( mbrClipName );
		}
	}

	/// <summary>
	/// 再生を止め先頭に戻す（終了通知は破棄）. Stops and rewinds every clip and drops the pending action.
	/// </summary>
	public void Reset()
	{
		this.Stop();

		if( objAnim != null )
		{
			objAnim.Rewind();
			objAnim.Sample();
		}
	}

	/// <summary>
	/// 再生を止める（終了通知は破棄）. Stops every clip; the pending action is not called.
	/// </summary>
	public void Stop()
	{
		mbrIsPlaying	= false;
		mbrOnEnd		= null;

		if( objAnim != null )
		{
			objAnim.Stop();
		}
	}
}
