/*
 * Contains a clock that extrapolates server time from the last value HpAPIManager reported. It
 * also contains a per-frame wait system in which HpWait keeps a list of HpWaitSingle timers, each
 * counting seconds or frames and calling a callback when it finishes. HpGameSuperior creates
 * HpWait through Initialize and calls HpWait.Update each frame, which advances every timer and
 * drops the finished ones. The Wait calls return an HpWaitToken, which Pause, Resume and Stop
 * match by reference to find their timer.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class HpTime : MonoBehaviour
{
	/// <summary>
	/// This is static so GetClientTime can read it without an instance; it stays 0 until an HpTime
	/// component has started.
	/// </summary>
	private static long		s_CLIENT_TIME					= 0;	// 端末の現在時間

	private long			mbrCacheServerTime;						// キャッシュしているサーバー時間
	private float			mbrLastServerTimeUpdatedAt;				// キャッシュしている時間の更新時刻

	
	void Start()
	{
		Init();
	}
	
	void Update()
	{
		// Adds the whole seconds elapsed since the cache was taken and drops the fraction: a cache
		// of 1000 taken at 5.0 s, read at 7.9 s, gives 1000 + 2 = 1002.
		s_CLIENT_TIME = mbrCacheServerTime 
			+ (long)( Time.realtimeSinceStartup - mbrLastServerTimeUpdatedAt );
		
		// A new server value is picked up only after this frame's value has been computed from the
		// old cache; Init then resets the client time to the new value.
		if (mbrCacheServerTime != HpAPIManager.GetServerTime())
			Init();
	}

	public static long GetClientTime()
	{
		return s_CLIENT_TIME;
	}

	private void Init()
	{
		// キャッシュしている時間を更新
		mbrCacheServerTime = HpAPIManager.GetServerTime();
		mbrLastServerTimeUpdatedAt = Time.realtimeSinceStartup;
		s_CLIENT_TIME = mbrCacheServerTime;
	}
}

/// <summary>
/// An empty class used only as a handle; the wait functions compare it by reference.
/// </summary>
public class HpWaitToken
{

}
public class HpWaitSingle
{
	public bool				mbrBeginProcess	= false;			// 実行の有無

	public HpWait.eTYPE		mbrType;            				// 種類
	public int				mbrCountFrame;      				// フレームカウント
	public float			mbrCountTime;       				// タイムカウント
	public float			mbrDuration;        				// 指定時間

	public int				mbrFrameMax;        				// 指定フレーム

	public System.Action	cbOnEnd				= null;			// 外部からのデリゲート格納

	private HpWaitToken		mbrToken			= null;
	bool					mbrPause			= false;
	
	public void MainUpdate()
	{
		if( mbrPause == true )
			return;

		if( mbrBeginProcess == true )
		{
			bool bEnd = false;

			// Time
			if( mbrType == HpWait.eTYPE.SECONDS )
			{
				// The end is detected on the update after the count reaches the duration. With a
				// duration of 0.5 and 0.2 s frames, the count goes 0.2, 0.4, 0.6, and the fourth
				// update ends the wait. A duration of zero or less ends on the first update.
				if( mbrCountTime < mbrDuration )
				{
					mbrCountTime += Time.deltaTime;
				}
				else 
				{
					mbrCountTime = mbrDuration;
					bEnd = true;
				}
			}
			// Frame
			else if( mbrType == HpWait.eTYPE.FRAME )
			{
				// Likewise, an mbrFrameMax of 3 counts 1, 2, 3 and ends on the fourth update,
				// while 0 ends on the first.
				if( mbrCountFrame < mbrFrameMax )
				{
					mbrCountFrame++;
				}
				else
				{
					mbrCountFrame = mbrFrameMax;
					bEnd = true;
				}
			}
			
			// 待機時間の終了判定
			if(bEnd == true)
			{
				if(cbOnEnd != null)
				{
					cbOnEnd();
				}
				
				// 終了処理
				mbrBeginProcess = false;
				mbrCountTime = 0;
				mbrCountFrame = 0;
			}
		}
	}

	public bool isEnd()
	{
		return !mbrBeginProcess;
	}
	
	public void SetPause( bool bON )
	{
		mbrPause = bON;
	}

	/// <summary>
	/// このコルーチンが、.NETのThread.abortと同じような形で終了する
	/// フレーム処理が継続しないものとしたい場合に利用する
	/// </summary>
	public void Stop()
	{
		// Stopping skips the end callback. isEnd then reports true, so HpWait removes the timer on
		// its next update even if it is paused.
		mbrBeginProcess = false;
	}

	public void SetToken( HpWaitToken pToken )
	{
		mbrToken = pToken;
	}

	public HpWaitToken GetToken()
	{
		return mbrToken;
	}
}

public class HpWait
{
	public enum eTYPE
	{
		SECONDS = 0,
		FRAME   = 1,
	}

	public static HpWait I = null;





	private List<HpWaitSingle> mbrWaitList                      = new List<HpWaitSingle>();

	// キャッシュの使用で分岐処理がしたい
	private List<HpWaitSingle> cache_CacheList                  = new List<HpWaitSingle>();
	private List<HpWaitSingle> cache_DelList                    = new List<HpWaitSingle>();

	private void MainUpdate()
	{
		// キャッシュ格納
		cache_CacheList.Clear();
		// Iterating over a snapshot lets callbacks start new waits, which join mbrWaitList and get
		// their first update next frame, without disturbing this loop.
		for( int i = 0; i < mbrWaitList.Count; i++ ) { cache_CacheList.Add( mbrWaitList[i] ); }
		
		// 待機管理
		cache_DelList.Clear();
		for( int i = 0; i < cache_CacheList.Count; i++ ) 
		{
			cache_CacheList[i].MainUpdate();
			
			if( cache_CacheList[i].isEnd() == true )
			{
				cache_DelList.Add( cache_CacheList[i] );
			}
		}
		
		// 終了したものを削除
		for( int i = 0; i < cache_DelList.Count; i++ ) { mbrWaitList.Remove( cache_DelList[i] ); }
		
		cache_DelList.Clear();
		cache_CacheList.Clear();
	}

	public static void Update()
	{
		HpWait.I.MainUpdate();
	}

	public static void Initialize()
	{
		if( HpWait.I == null ) { HpWait.I = new HpWait(); }
	}

	public static HpWaitToken WaitSeconds( float fTimeDuration, System.Action cbOnFinish )
	{
		HpWaitSingle waitTimer      = new HpWaitSingle();

		waitTimer.mbrType           = eTYPE.SECONDS;
		waitTimer.mbrDuration       = fTimeDuration;
		waitTimer.mbrCountTime      = 0f;
		waitTimer.cbOnEnd           = cbOnFinish;
		waitTimer.mbrBeginProcess	= true;

		HpWaitToken token = new HpWaitToken();
		waitTimer.SetToken(token);

		HpWait.I.mbrWaitList.Add( waitTimer );

		return token;
	}

	public static HpWaitToken WaitFrame( int sFrameNum, System.Action cbOnFinish )
	{
		HpWaitSingle waitFrame = new HpWaitSingle();

		waitFrame.mbrType           = eTYPE.FRAME;
		waitFrame.mbrFrameMax       = sFrameNum;
		waitFrame.mbrCountFrame     = 0;
		waitFrame.cbOnEnd           = cbOnFinish;
		waitFrame.mbrBeginProcess   = true;


		HpWaitToken token = new HpWaitToken();
		waitFrame.SetToken(token);

		HpWait.I.mbrWaitList.Add( waitFrame );

		return token;
	}


	/// <summary>
	/// Only the first timer with this token is affected; a timer that has finished or been removed
	/// is simply not found.
	/// </summary>
	public static void Pause( HpWaitToken pToken )
	{
		for( int i = 0; i < HpWait.I.mbrWaitList.Count; i++ )
		{
			if( HpWait.I.mbrWaitList[i].GetToken() == pToken )
			{
				HpWait.I.mbrWaitList[i].SetPause( true );
				break;
			}
		}
	}

	public static void Resume( HpWaitToken pToken )
	{
		for( int i = 0; i < HpWait.I.mbrWaitList.Count; i++ )
		{
			if( HpWait.I.mbrWaitList[i].GetToken() == pToken )
			{
				HpWait.I.mbrWaitList[i].SetPause( false );
				break;
			}
		}
	}

	/// <summary>
	/// このコルーチンが、.NETのThread.abortと同じような形で終了する
	/// フレーム処理が継続しないものとしたい場合に利用する
	/// </summary>
	public static void Stop( HpWaitToken pToken )
	{
		for( int i = 0; i < HpWait.I.mbrWaitList.Count; i++ )
		{
			if( HpWait.I.mbrWaitList[i].GetToken() == pToken )
			{
				HpWait.I.mbrWaitList[i].Stop();
				break;
			}
		}
	}


	public static void PauseAll()
	{
		for( int i = 0; i < HpWait.I.mbrWaitList.Count; i++ )
		{
			HpWait.I.mbrWaitList[i].SetPause( true );
		}
	}
	
	public static void ResumeAll()
	{
		for( int i = 0; i < HpWait.I.mbrWaitList.Count; i++ )
		{
			HpWait.I.mbrWaitList[i].SetPause( false );
		}
	}
	
	/// <summary>
	/// このコルーチンが、.NETのThread.abortと同じような形で終了する
	/// フレーム処理が継続しないものとしたい場合に利用する
	/// </summary>
	public static void StopAll()
	{
		for( int i = 0; i < HpWait.I.mbrWaitList.Count; i++ )
		{
            HpWait.I.mbrWaitList[i].Stop();
		}
	}
}
