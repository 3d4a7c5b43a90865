/*
 * Counts an integer sNow from sFrom toward sTo, either in eased steps through HpValueAnimator or
 * in fixed increments, and snaps to sTo once finished. Reset must run before counting: it builds a
 * fresh animator and hooks its end callback to GotoTail, which sets sNow to sTo and raises the
 * ended flag. Once the flag is set, Step does nothing and Progress only reapplies sTo.
 */
using UnityEngine;

public class HpFromToValue
{
	//開始、現在値、終了
    public int           sFrom;
    public int           sNow;
    public int           sTo;

    //Progress判定変数
    private bool         mbrEndTween;

    //デュレーション時間
    public  float           fDuration = 1.0f;
    
    HpValueAnimator mbrValueAnimator = new HpValueAnimator();

    public HpFromToValue()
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
    
    /// <summary>
    /// ステップ勧める
    /// </summary>
    /// <param name="sStep"></param>
    public void Step(int sStep = 1)
    {
        if (this.IsEnd() == true)
        {
            return;
        }

        this.sNow += sStep;

        // Overshoot is clamped: sNow 8, sTo 10 and a step of 5 give 13, then GotoTail sets 10 and
        // ends the count.
        if (this.sTo <= this.sNow )
        {
            this.GotoTail();
        }
    }

    //Toの値になるまで、値を進める
    public void Progress()
    {
        if ( this.IsEnd() == true )
        {
            this.GotoTail();
            return;
        }

        // The same from, to and duration, with EASE_OUT and zero delay, are passed to the animator
        // on every call before it is updated and read.
        this.mbrValueAnimator.Animate(this.sFrom, this.sTo, this.fDuration, HpAnimPlayer.eEASETYPE.EASE_OUT, 0.0f);
        this.mbrValueAnimator.MainUpdate();
		// The cast truncates, so an eased value of 12.9 becomes 12; the exact sTo is only set by
		// GotoTail when the animator ends.
		this.sNow = (int)this.mbrValueAnimator.GetResultFloat();
    }



    //内部を再構築
    public void Reset()
    {
        this.mbrEndTween = false;
        this.mbrValueAnimator = new HpValueAnimator();
		this.mbrValueAnimator.SetOnEndTween(OnEndTween);
    }

    // 終了させる
    public void GotoTail()
    {
        this.sNow = this.sTo;
        this.mbrEndTween = true;
    }


    //増加率を取得する
    public int GetAddValue()
    {
        return ( this.sTo - this.sFrom );
    }
}
