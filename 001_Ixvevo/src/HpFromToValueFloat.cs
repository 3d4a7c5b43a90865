/*
 * Float form of the from/to counter, moving fNow from fFrom to fTo with an eased HpValueAnimator
 * and snapping to fTo at the end. Unlike the integer form, the animation is configured once in
 * Reset, so fFrom, fTo and fDuration must be set before Reset; Progress only advances the animator
 * and copies its value.
 */
using UnityEngine;

public class HpFromToValueFloat
{
	//開始、現在値、終了
	public float           fFrom;
	public float           fNow;
	public float           fTo;

	//Progress判定変数
	private bool         mbrEndTween;

	//デュレーション時間
	public  float           fDuration = 1.0f;
	
	HpValueAnimator mbrValueAnimator = new HpValueAnimator();

	public HpFromToValueFloat()
	{
	}

	//終了したらGotoToailで、正しい値を入れる
	public void OnEndTween()
	{
        this.GotoTail();
	}

	//終了していれば、Pregressは呼ばれない
	public bool IsEnd()
	{
		return this.mbrEndTween;
	}

	//Toの値になるまで、値を進める
	public void Progress()
	{
		if ( this.IsEnd() == true )
		{
            this.GotoTail();
			return;
		}
		this.mbrValueAnimator.MainUpdate();
		// No rounding here, so fNow keeps the eased fraction until GotoTail sets fTo exactly.
		this.fNow = this.mbrValueAnimator.GetResultFloat();
	}



	//内部を再構築
	public void Reset()
	{
		this.mbrEndTween = false;
		this.mbrValueAnimator.Animate(this.fFrom, this.fTo, this.fDuration, HpAnimPlayer.eEASETYPE.EASE_OUT, 0.0f);
		this.mbrValueAnimator.SetOnEndTween(OnEndTween);
	}

	// 終了させる
	public void GotoTail()
	{
        this.fNow = this.fTo;
		this.mbrEndTween = true;
	}

	//増加率を取得する
	public float GetAddValue()
	{
        return ( this.fTo - this.fFrom );
	}
}
