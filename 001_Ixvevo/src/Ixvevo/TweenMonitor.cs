/*
 * Each frame it checks whether a GameObject is still animating. It looks at DOTween activity on
 * the transform, colour changes, a TextController's typed text and the fade manager's flag. It can
 * also force all of these to their final state. The static AddMonitor and AddFadeMonitor attach
 * the component and register it with TweenManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

namespace Ixvevo
{
	public class TweenMonitor : MonoBehaviour
	{
		public bool isCommandFade;   // フェードコマンドかどうか。演出スキップでないと落ちるため
		/// <summary>
		/// Starts true, so a new monitor counts as tweening until its first MainUpdate.
		/// </summary>
		private bool bIsTweening = true;   // Tweenがかかっているかどうか
		/// <summary>
		/// The three-argument Color constructor sets alpha to 1, giving opaque black. This matches
		/// the fallback in CheckTweenColor.
		/// </summary>
		private Color colPrev = new Color( 0, 0, 0 );    // 色判定用


		// システムメソッド。
		// Monoが破棄される時に所属してるマネージャーから離脱するため
		public void OnDestroy()
		{
			TweenManager.UnregisterToManager( this );
		}


		// 初期化処理
		public void Init()
		{
			TweenManager.RegisterToManager( this );
		}


		// 毎フレーム更新
		public void MainUpdate()
		{
			// The flag is rebuilt every frame, and any single check returning true keeps it set.
			bIsTweening = false;    // リセット


			// 座標系Tweenのチェック
			if( CheckTweenTransform() == true )
			{
				bIsTweening = true;
			}


			// 色系Tweenのチェック
			if( CheckTweenColor() == true )
			{
				bIsTweening = true;
			}


			// テキスト流し込みTweenのチェック
			if( CheckTweenText() == true )
			{
				bIsTweening = true;
			}


			// フェードTweenのチェック
			if( CheckTweenFade() == true )
			{
				bIsTweening = true;
			}
		}

		// DoTweenが座標を更新しているかどうかチェック
		private bool CheckTweenTransform()
		{
			// Asks DOTween whether any tween with this transform as its target or id is playing.
			return DOTween.IsTweening( transform );
		}


		// 指定したTweenが色を更新しているかどうかチェック
		private bool CheckTweenColor()
		{
			bool bCheck = false;
			
			// 指定Tweenからコンポーネントを取り出して色を取得する
			Text text = transform.GetComponent<Text>();
			Image image = transform.GetComponent<Image>();
			UnityEngine.Camera camera = transform.GetComponent<UnityEngine.Camera>();
			
			// An object with no Text, Image or Camera stays black. Because colPrev also starts
			// black, it never reports a colour tween.
			Color col = Color.black;    // デフォルトは黒。本来ありえないので注意
			
			// When several components exist, Text wins over Image, and Image wins over Camera.
			if( text != null ){
				col = text.color;
			}
			else if( image != null ){
				col = image.color;
			}
			else if( camera != null ){
				col = camera.backgroundColor;
			}
			
			
			// 前回の色と違えばTweenはかかっているとみなす
			if( col != colPrev )
			{
				// Any change from last frame counts. A colour that differs from black, for
				// example, reads as tweening on its first check even if it is static.
				bCheck = true;
			}
			
			// 次フレームでの比較のため値を保存しておく
			colPrev = col;
			
			return bCheck;
		}

		
		// 指定したTweenが文字列流し込みをしているかどうかをチェック
		private bool CheckTweenText()
		{
			bool bCheck = false;
			
			Text text = transform.GetComponent<Text>();
			
			// テキスト流し込み
			if( text != null )
			{
				// TextControllerをチェックする
				TextController textController = transform.GetComponent<TextController>();
				
				if( textController != null )
				{
					// 格納されている文字列を取り出し、対象となっているTextのテキストと比較する
					string OriginalTNPY = textController.GetOriginalText();
					
					// 文字列が違ったらTween中と見なす
					if( text.text != OriginalTNPY )
					{
						bCheck = true;
					}
				}
			}
			
			return bCheck;
		}

		
		// フェード演出中かどうか
		private bool CheckTweenFade()
		{
			bool bCheck = false;
			
			// Only monitors created by AddFadeMonitor consult the fade manager.
			if( CharagekiFadeManager.Instance != null && isCommandFade == true )
			{
				bCheck = CharagekiFadeManager.Instance.isFadeAction;
			}
			
			return bCheck;
		}

		
		// Tween中かどうか
		public bool IsTweening()
		{
			return bIsTweening;
		}
		
		
		// Tweenをキャンセルしてしかるべき値まで強制で移動する
		public void SkipTween()
		{
			// 座標系をチェック
			transform.DOKill( true );
			
	
			// カラーチェック
			ColorController colController = transform.GetComponent<ColorController>();
	
			if( colController != null )
			{
				colController.EndTween( true );
			}
			
			// テキスト系チェック
			Text text = transform.GetComponent<Text>();
		
			if( text != null )
			{
				// テキスト流し込み中はオリジナルの文字列を再現してTextControllerを削除する
				TextController textController = transform.GetComponent<TextController>();
				
				if( textController != null )
				{
					string OriginalTNPY;
					OriginalTNPY = textController.GetOriginalText();
					
					// 元の文字列にして削除
					UnityEngine.Object.Destroy( textController );
					// The text is restored right away, while the controller is removed later, at
					// Unity's end-of-frame destroy.
					text.text = OriginalTNPY;
				}
			}
			
			// フェードチェック
			if( isCommandFade == true )
			{
				CharagekiFadeManager.Instance.FinishFade();				// クエスト画面のシーン側のフェード状態を終了させる
				// Destroying the object triggers OnDestroy, which removes this monitor from
				// TweenManager.
				UnityEngine.Object.Destroy( transform.gameObject );		// フェードを作成するために作ったオブジェクトは破棄
			}
			
			bIsTweening = false;
		}
		
		
		// Monitorをアタッチする
		// static
		public static void AddMonitor( GameObject targetObject )
		{
			TweenMonitor monitor = targetObject.GetComponent<TweenMonitor>();
			// Init runs only when the component is new. An existing monitor keeps its current
			// registration.
			if( monitor == null )
			{
				monitor = targetObject.AddComponent<TweenMonitor>();
				monitor.Init();
			}
			
			// Re-arms the flag so IsTweening reports true before the next MainUpdate.
			monitor.bIsTweening = true;
		}
		
		
		// Fade用のMonitorをアタッチする
		// static
		public static void AddFadeMonitor( GameObject targetObject )
		{
			TweenMonitor monitor = targetObject.GetComponent<TweenMonitor>();
			if( monitor == null )
			{
				monitor = targetObject.AddComponent<TweenMonitor>();
				// isCommandFade is set only on a newly created monitor. An existing non-fade
				// monitor on the same object stays non-fade.
				monitor.isCommandFade = true;
				monitor.Init();
			}
			
			monitor.bIsTweening = true;
		}
	}
}
