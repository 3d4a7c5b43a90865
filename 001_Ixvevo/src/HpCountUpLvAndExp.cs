/// <summary>
/// レベルアップ経験値計算クラス
/// </summary>
public class HpCountUpLvAndExp<T> where T : HpMasterLevelBase
{
    /// <summary>
    /// Level and experience state that Progress and Skip feed; it only moves by the differences
    /// computed from the counter.
    /// </summary>
    protected HpLvAndExp<T>  mbrLvAndExp;
    /// <summary>
    /// Counter whose sNow runs from the starting experience to the target; it sets how much
    /// experience each step adds.
    /// </summary>
    protected HpFromToValue  mbrExpCounter;

    public HpCountUpLvAndExp( int sExpFrom, int sExpTo, float fDuration )
    {
        this.mbrLvAndExp = new HpLvAndExp<T>( sExpFrom );
        this.mbrExpCounter = new HpFromToValue();
        // sFrom and sNow are read back from the level object rather than taken from sExpFrom, so
        // the count starts at whatever experience that object actually holds.
        this.mbrExpCounter.sFrom = this.mbrLvAndExp.GetExp();
        this.mbrExpCounter.sNow = this.mbrLvAndExp.GetExp();
        this.mbrExpCounter.sTo = sExpTo;
        this.mbrExpCounter.fDuration = fDuration;
        // Reset hooks the counter's end callback; without it the counter would not mark itself
        // ended when its animation finishes.
        this.mbrExpCounter.Reset();
    }

    public HpCountUpLvAndExp( HpLvAndExp<T> pLvAndExp, int sExpTo, float fDuration )
    {
        this.mbrLvAndExp = pLvAndExp;
        this.mbrExpCounter = new HpFromToValue();
        this.mbrExpCounter.sFrom = this.mbrLvAndExp.GetExp();
        this.mbrExpCounter.sNow = this.mbrLvAndExp.GetExp();
        this.mbrExpCounter.sTo = sExpTo;
        this.mbrExpCounter.fDuration = fDuration;
        this.mbrExpCounter.Reset();
    }

    public HpLvAndExp<T> GetLvAndExp()
    {
        return this.mbrLvAndExp;
    }

    /// <summary>
    /// 経験値をセットした時のレベルを返す
    /// </summary>
    public int CalcEndLevel()
    {
        // Uses the target sTo rather than the current count, so the result is the level once
        // counting completes.
        return this.mbrLvAndExp.CalcLevelByExp( this.mbrExpCounter.sTo );
    }

    /// <summary>
    /// Is the end?
    /// </summary>
    public bool IsEnd()
    {
        return this.mbrExpCounter.IsEnd();
    }

    /// <summary>
    /// 経験値を進める
    /// </summary>
    public bool Progress()
    {
        if( this.IsEnd() )
        {
            return false;
        }

        this.mbrExpCounter.Progress();

        // Only the gap since the last step is added: e.g. held experience 100 and counter at 130
        // gives AcquireExp(30), keeping the held value in step with sNow.
        int addValue    = this.mbrExpCounter.sNow - this.mbrLvAndExp.GetExp();

        return this.mbrLvAndExp.AcquireExp( addValue );
    }

    /// <summary>
    /// Skip this instance.
    /// </summary>
    public bool Skip()
    {
        // Jumps the counter to sTo and adds the whole remaining gap in one call; unlike Progress
        // it does not check IsEnd first.
        this.mbrExpCounter.GotoTail();

        int addValue    = this.mbrExpCounter.sNow - this.mbrLvAndExp.GetExp();

        return this.mbrLvAndExp.AcquireExp( addValue );
    }
}
