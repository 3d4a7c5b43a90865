/*
 * Loops a crossfade between two canvas groups: the animated value sets group 1's alpha, and its
 * complement sets group 2's. Play waits interval seconds, then animates from 1 to 0 over duration.
 * Each end callback waits again, swaps the endpoints and animates back, so the fade repeats
 * indefinitely.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class HpFadeToggle : MonoBehaviour {
   [SerializeField] private CanvasGroup fadeGroup1;
   [SerializeField] private CanvasGroup fadeGroup2;

   /// <summary>
   /// Defaults to 0, so the first fade moves from group 1 to group 2.
   /// </summary>
   private float mbrFadeTo;
   private float mbrFadeFrom = 1.0f;

   private HpValueAnimator mbrFadeAnimatior = new HpValueAnimator();

   [SerializeField] private float duration = 0.5f;
   [SerializeField] private float interval = 3.0f;
   [SerializeField] private bool playOnAwake = true;

   public void Awake()
   {
      Init();
      if(playOnAwake) {
         Play();
      }
   }

   public void Update() 
	{
      UpdateFadeAnimation();
   }

   // 外部からアニメーションを再生するメソッド
   public void Play()
   {
      HpWait.WaitSeconds(interval, () =>
      {
         mbrFadeAnimatior.Animate(mbrFadeFrom, mbrFadeTo, duration, HpAnimPlayer.eEASETYPE.EASE_OUT, 4);
      });
      mbrFadeAnimatior.SetOnEndTween(CbFadeEnd);
   }

   // 初期化処理
   private void Init()
   {
      fadeGroup1.alpha = mbrFadeFrom;
      fadeGroup2.alpha = mbrFadeTo;
   }

   private void UpdateFadeAnimation()
   {
      // Nothing is written while the animator is idle, including during the waits between fades.
      if (mbrFadeAnimatior.IsEnd())
      {
         return;
      }

      mbrFadeAnimatior.MainUpdate();

      var sAna_val = mbrFadeAnimatior.GetResultFloat();
      fadeGroup1.alpha = sAna_val;
      fadeGroup2.alpha = 1 - sAna_val;
   }

   // アニメーションの終了時に行う処理
   private void CbFadeEnd()
   {
      HpWait.WaitSeconds(interval, () =>
      {
         var sTmp = mbrFadeFrom;
         mbrFadeFrom = mbrFadeTo;
         mbrFadeTo = sTmp;
         mbrFadeAnimatior.Animate(mbrFadeFrom, mbrFadeTo, duration, HpAnimPlayer.eEASETYPE.EASE_OUT, 4);
      });
   }
}
