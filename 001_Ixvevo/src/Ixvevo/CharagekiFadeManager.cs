/*
 * Fades a full-screen image's colour between transparent and a given colour over a set time, then
 * runs a callback. The component stores itself in a static field on Awake, and FadeIn or FadeOut
 * sets the start and end colours before starting a coroutine that lerps between them each frame
 * and writes the result to CharagekiManager.I.fadeImage. Starting a new fade stops the running
 * coroutine. FinishFade jumps straight to the end colour and still runs the stored callback.
 * Create and EndAndDestroy add and remove the GameObject that carries the component.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace Ixvevo
{
	/// <summary>
	/// フェードを実行するクラス
	/// </summary>
	public class CharagekiFadeManager : MonoBehaviour {

		public delegate void OnComplete ();
		private static CharagekiFadeManager mInstance;
		private Texture2D texture;
		private Color from;
		private Color to;
		private Color now;
		private float time;
		public bool isFadeAction;
		private OnComplete callBack;
		private Coroutine corFadeUpdate;

		public static CharagekiFadeManager Instance{
			get{ return mInstance; }
		}

		void Awake(){
			mInstance = this;
			texture = new Texture2D(1, 1,TextureFormat.ARGB32,false);
			texture.SetPixel (0, 0, Color.white);
			texture.Apply ();
		}
		
		void OnDestroy(){
			mInstance = null;
		}

		/// <summary>
		/// フェード中に呼ばれる
		/// </summary>
		IEnumerator FadeUpdate() {
			float now_time = 0.0f;
			// A zero or negative time skips the loop, so the end colour is applied at once; with
			// time 0.5 and deltaTime 0.1 the lerp factor goes 0.2, 0.4 and so on, reaching 1 on
			// the fifth frame.
			while (0f < time && now_time < time) {
				now_time += Time.deltaTime;
				now = Color.Lerp (from, to, now_time / time);
				CharagekiManager.I.fadeImage.color = now;
				yield return 0;
			}
			now = to;
			CharagekiManager.I.fadeImage.color = to;
			isFadeAction = false;
			// The flag is cleared before the callback runs, so the callback sees the fade as
			// finished and can start another one.
			callBack ();	// フェード完了後に呼ばれる
		}

		void StartSequence(IEnumerator pCoroutineFunc)
		{
			// Only one fade coroutine runs at a time; an interrupted fade is stopped before it
			// reaches its callback, so only the newest callback fires.
			if(corFadeUpdate != null) {
				StopCoroutine(corFadeUpdate);
			}
			corFadeUpdate = StartCoroutine(pCoroutineFunc);
		}

		/// <summary>
		/// フェードイン処理
		/// </summary>
		/// <param name="t_time">T_time.</param>
		/// <param name="t_color">T_color.</param>
		/// <param name="t_cb">T_cb.</param>
		public void FadeIn(float t_time, Color t_color, OnComplete t_cb){
			callBack = t_cb;
			to = from = t_color;
			// A fade in goes from the given colour to the same colour at alpha 0, so the cover
			// clears.
			to.a = 0;
			time = t_time;
			isFadeAction = true;
			StartSequence(FadeUpdate());
		}

		/// <summary>
		/// フェードアウト処理
		/// </summary>
		/// <param name="t_time">T_time.</param>
		/// <param name="t_color">T_color.</param>
		/// <param name="t_cb">T_cb.</param>
		public void FadeOut(float t_time, Color t_color, OnComplete t_cb)
		{
			callBack = t_cb;
			to = from = t_color;
			// A fade out goes from alpha 0 to the given colour with its own alpha, so the cover
			// appears.
			from.a = 0;
			time = t_time;
			isFadeAction = true;
			StartSequence(FadeUpdate());
		}
		
		/// <summary>
		/// フェードをすぐに終わらせる
		/// </summary>
		public void FinishFade() {
			if(corFadeUpdate != null) {
				StopCoroutine(corFadeUpdate);
			}
			now = to;
			CharagekiManager.I.fadeImage.color = to;
			isFadeAction = false;
			// The callback runs even when no fade is active, reusing whichever callback was stored
			// last.
			callBack();
		}


		/// <summary>
		/// モニター追加
		/// </summary>
		public void AddMonitor(){
			GameObject go = new GameObject ();
			go.name = "Fade-Monitor";
			go.transform.SetParent (transform);
			TweenMonitor.AddFadeMonitor(go);
		}


		/// <summary>
		/// モニター検索
		/// </summary>
		public TweenMonitor FindMonitor(){
			// Searches this object and its children and returns null when no monitor has been
			// added.
			TweenMonitor tm = GetComponentInChildren<TweenMonitor> ();
			return tm;
		}

		
		public static void Create()
		{
			// Awake sets mInstance, so this guard keeps a second manager object from being made.
			if(mInstance == null) {
				GameObject g = new GameObject("CharagekiFadeManager");
				g.AddComponent<CharagekiFadeManager>();
			}
		}

		public static void EndAndDestroy()
		{
			if(mInstance != null) {
				GameObject.Destroy(mInstance.gameObject);
			}
		}

	} // CharagekiFadeManager
	
} // namespace Ixvevo
