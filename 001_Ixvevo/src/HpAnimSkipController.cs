using System;
using UnityEngine;

/// <summary>
/// スキップ可能な演出の基底クラス. 自身の Animation のクリップを再生し、終了時に通知する.
/// Base of the skippable effects: plays a clip of the Animation on its own GameObject and runs the
/// end action once, when the clip finishes or is skipped.
/// </summary>
public class HpAnimSkipController : MonoBehaviour
{
	private Animation	mbrAnimation	= null;
	private bool		mbrIsPlaying	= false;
	private string		mbrClipName		= null;
	private Action		mbrOnEnd		= null;

	protected virtual void Start()
	{
		this.GetAnimation();
	}

	private void Update()
	{
		if( mbrIsPlaying == true && this.IsClipPlaying() == false )
		{
			this.Finish();
		}
	}

	/// <summary>
	/// 演出を再生する. Plays pClipName (null: the default clip) from its start.
	/// </summary>
	public void Play( string pClipName )
	{
		this.Play( null, pClipName );
	}

	/// <summary>
	/// 演出を再生し、終了時（スキップ含む）に cbOnEnd を実行する.
	/// Plays pClipName (null: the default clip) from its start and calls cbOnEnd once when it ends or
	/// is skipped. A clip that cannot be played ends on the next frame.
	/// </summary>
	public void Play( Action cbOnEnd = null, string pClipName = null )
	{
		Animation pAnim	= this.GetAnimation();

		mbrOnEnd		= cbOnEnd;
		mbrIsPlaying	= true;
		mbrClipName		= pClipName;

		if( pAnim == null )
		{
			return;
		}

		if( mbrClipName == null && pAnim.clip != null )
		{
			mbrClipName = pAnim.clip.name;
			pAnim.Rewind( mbrClipName );
			pAnim.Play();
		}
		else if( mbrClipName != null && pAnim[ mbrClipName ] != null )
		{
			pAnim.Rewind( mbrClipName );
			pAnim.Play( mbrClipName );
		}
	}

	/// <summary>
	/// 再生中か. True from Play until the clip has finished or been skipped.
	/// </summary>
	public bool IsPlaying()
	{
		return	mbrIsPlaying == true && this.IsClipPlaying() == true;
	}

	/// <summary>
	/// 再生中の演出を最終フレームまで飛ばし、終了通知を実行する.
	/// Jumps the playing clip to its last frame, stops it and calls the end action now.
	/// </summary>
	public void Skip()
	{
		if( mbrIsPlaying == false )
		{
			return;
		}

		Animation pAnim = this.GetAnimation();
		if( pAnim != null && mbrClipName != null && pAnim[ mbrClipName ] != null )
		{
			AnimationState pState	= pAnim[ mbrClipName ];
			pState.time				= pState.length;
			pAnim.Sample();
			pAnim.Stop( mbrClipName );
		}

		this.Finish();
	}

	/// <summary>
	/// 子の演出も含め全て最終フレームまで飛ばす.
	/// Jumps every playing clip of every Animation below this object to its end, then skips as Skip.
	/// </summary>
	public void SkipAll()
	{
		foreach( Animation pAnim in GetComponentsInChildren<Animation>() )
		{
			foreach( AnimationState pState in pAnim )
			{
				if( pState.enabled == true )
				{
					pState.time = pState.length;
				}
			}
			pAnim.Sample();
		}

		this.Skip();
	}

	private Animation GetAnimation()
	{
		if( mbrAnimation == null )
		{
			mbrAnimation = GetComponent<Animation>();
		}
		return	mbrAnimation;
	}

	private bool IsClipPlaying()
	{
		Animation pAnim = this.GetAnimation();
		return	pAnim != null && mbrClipName != null && pAnim.IsPlaying( mbrClipName );
	}

	private void Finish()
	{
		mbrIsPlaying	= false;
		Action cbOnEnd	= mbrOnEnd;
		mbrOnEnd		= null;

		if( cbOnEnd != null )
		{
			cbOnEnd();
		}
	}
}
