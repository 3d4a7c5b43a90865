/*
 * A scene-level registry of TweenMonitor components. Each frame it calls MainUpdate on every
 * registered monitor. Its static methods let other code force every monitor to its end state or
 * ask whether any monitor is still animating. Monitors add themselves through Init and remove
 * themselves in OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

namespace Ixvevo
{
	public class TweenManager : MonoBehaviour
	{
		/// <summary>
		/// Only one manager can be current. The most recent Awake wins, and any OnDestroy clears
		/// the reference.
		/// </summary>
		public static TweenManager s_Instance = null;
		public List<TweenMonitor> listTween = new List<TweenMonitor>();
		
		public void Awake()
		{
			s_Instance = this;
		}
		
		public void OnDestroy()
		{
			s_Instance = null;
		}
		
		// 毎フレーム呼ばれるUpdate
		public void Update()
		{
			// MainUpdate runs over a snapshot copy. This keeps the loop stable if the list changes
			// during the pass.
			List<TweenMonitor> tmp = new List<TweenMonitor>();
			for( int i = 0; i < listTween.Count; i++ )
			{
				tmp.Add( listTween[i] );
			}
			
			for( int i = 0; i < tmp.Count; i++ )
			{
				// Destroyed Unity objects compare equal to null, so stale entries are skipped.
				if( tmp[i] != null )
				{
					tmp[i].MainUpdate();
				}
			}
			
			tmp.Clear();
		}
		
		public static void RegisterToManager( TweenMonitor pMonitor )
		{
			// With no manager present, registration does nothing and the monitor never receives
			// MainUpdate.
			if( s_Instance != null )
            {
                if (s_Instance.listTween.Contains(pMonitor) == false)
                {
                    s_Instance.listTween.Add(pMonitor);
                }
			}
		}
		
		public static void UnregisterToManager( TweenMonitor pMonitor )
		{
			if( s_Instance != null )
			{
				if( s_Instance.listTween.Contains( pMonitor ) )
				{
					s_Instance.listTween.Remove( pMonitor );
				}
			}
		}
		
		// 全てのTweenを最後の地点までスキップ
		public static void SkipsAllTweenMonitors()
		{
			if( s_Instance != null )
			{
				for( int i = 0; i < s_Instance.listTween.Count; i++ )
				{
					// On a fade monitor, SkipTween destroys its GameObject. Unity defers that
					// destruction, so the list keeps its length until the frame ends.
					s_Instance.listTween[i].SkipTween();
				}
			}
		}
		
		// いずれかのTweenがアニメーション再生中であればTrueを返す
		public static bool IsTweening()
		{
			if( s_Instance != null )
			{
				for( int i = 0; i < s_Instance.listTween.Count; i++ )
				{
					// This reflects each monitor's flag as set by its last MainUpdate, or as set
					// by AddMonitor since then.
					if( s_Instance.listTween[i].IsTweening() == true )
					{
						return true;
					}
				}
			}
			
			return false;
		}
	}
}
