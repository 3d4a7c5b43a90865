using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// キーアニメーション再生クラス. animKeys の各キーを PlayAll から毎フレーム進める.
/// Plays its animKeys together from PlayAll: each key waits its animDelay, then tweens its object
/// over animDuration, advanced by Time.deltaTime in Update. The end-all action runs once when every
/// key has ended.
/// </summary>
public class HpAnimPlayer : MonoBehaviour
{
	/// <summary>
	/// アニメーション対象の値. What a key tweens: local position, local scale, local euler
	/// angles, alpha (x) or a Graphic's color.
	/// </summary>
	public enum eANIMTYPE
	{
		MOVE = 0,
		SCALE,
		ROTATE,
		ALPHA,
		COLOR,
	}

	/// <summary>
	/// イージングの種類. EASE_IN: t^ease, EASE_OUT: 1-(1-t)^ease (ease below 1 is linear).
	/// </summary>
	public enum eEASETYPE
	{
		EASE_IN = 0,
		EASE_OUT = 1,
	}

	public List<HpAnimKey>	animKeys	= new List<HpAnimKey>();

	private bool	mbrIsPlaying	= false;
	private float	mbrTimeNow		= 0.0f;
	private int		mbrPlayCount	= 0;

	private Action	mbrOnStartAll	= null;
	private Action	mbrOnEndAll		= null;

	private void Update()
	{
		if( mbrIsPlaying == false )
		{
			return;
		}

		mbrTimeNow += Time.deltaTime;
		this.Step( true );
	}

	/// <summary>
	/// 全キーを先頭から再生する.
	/// Plays every key from the start: start values are applied at once, then the start-all action
	/// runs. With no key left to wait for, the end-all action runs inside this call.
	/// </summary>
	public void PlayAll()
	{
		mbrPlayCount++;
		mbrIsPlaying	= true;
		mbrTimeNow		= 0.0f;

		int sPlayCount = mbrPlayCount;

		for( int ii = 0; ii < animKeys.Count; ++ii )
		{
			if( animKeys[ ii ] != null )
			{
				animKeys[ ii ].Rewind( true );
			}
		}
		this.InitFirstFrameForAllObject();

		if( mbrOnStartAll != null )
		{
			mbrOnStartAll();
		}

		if( sPlayCount == mbrPlayCount )
		{
			this.Step( false );
		}
	}

	/// <summary>
	/// 全キーを停止し初期状態に戻す（終了コールバックは呼ばない）.
	/// Stops every key without calling any callback; IsEnd is true afterwards.
	/// </summary>
	public void ResetAll()
	{
		mbrPlayCount++;
		mbrIsPlaying	= false;
		mbrTimeNow		= 0.0f;

		for( int ii = 0; ii < animKeys.Count; ++ii )
		{
			if( animKeys[ ii ] != null )
			{
				animKeys[ ii ].Rewind( false );
			}
		}
	}

	/// <summary>
	/// 再生中でなければ true. True unless a PlayAll is still running (also before the first one).
	/// </summary>
	public bool IsEnd()
	{
		return	mbrIsPlaying == false;
	}

	/// <summary>
	/// 全キーの開始値を対象オブジェクトに反映する.
	/// Puts every key's object at the value the key starts from. Where several keys drive the same
	/// value, the one that starts first wins.
	/// </summary>
	public void InitFirstFrameForAllObject()
	{
		// Latest delay first (and, among equal delays, the last key first), so earlier keys are
		// applied last.
		var pKeys = animKeys.Select( ( pKey, sIndex ) => new { pKey, sIndex } )
			.Where( pItem => pItem.pKey != null )
			.OrderByDescending( pItem => pItem.pKey.animDelay )
			.ThenByDescending( pItem => pItem.sIndex )
			.ToList();

		for( int ii = 0; ii < pKeys.Count; ++ii )
		{
			pKeys[ ii ].pKey.ApplyFirstFrame();
		}
	}

	/// <summary>
	/// 全キー終了時に実行するデリゲートを設定する. Kept for every later PlayAll until replaced.
	/// </summary>
	public void SetOnEndAll( Action cbOnEndAll )
	{
		mbrOnEndAll = cbOnEndAll;
	}

	/// <summary>
	/// 再生開始時に実行するデリゲートを設定する. Runs at each PlayAll.
	/// </summary>
	public void SetOnStartAll( Action cbOnStartAll )
	{
		mbrOnStartAll = cbOnStartAll;
	}

	/// <summary>
	/// 指定キーの補間開始時（ディレイ後）に実行するデリゲートを設定する.
	/// </summary>
	public void SetOnEnterTween( int sKeyIndex, Action cbOnEnter )
	{
		animKeys[ sKeyIndex ].mbrOnEnter = cbOnEnter;
	}

	/// <summary>
	/// 指定キーの補間終了時に実行するデリゲートを設定する.
	/// </summary>
	public void SetOnEndTween( int sKeyIndex, Action cbOnEnd )
	{
		animKeys[ sKeyIndex ].OnEndTween( cbOnEnd );
	}

	private void Step( bool bAdvance )
	{
		int		sPlayCount	= mbrPlayCount;
		bool	bAllEnd		= true;

		for( int ii = 0; ii < animKeys.Count; ++ii )
		{
			HpAnimKey pKey = animKeys[ ii ];
			if( pKey == null )
			{
				continue;
			}

			if( pKey.Tick( mbrTimeNow, bAdvance ) == false )
			{
				bAllEnd = false;
			}

			// A key callback restarted or reset this player.
			if( sPlayCount != mbrPlayCount )
			{
				return;
			}
		}

		if( bAllEnd == true )
		{
			mbrIsPlaying = false;

			if( mbrOnEndAll != null )
			{
				mbrOnEndAll();
			}
		}
	}
}
