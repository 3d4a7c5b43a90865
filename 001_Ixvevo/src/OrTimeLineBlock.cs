/*
 * Timeline blocks map a playback sample position to a phase: WAIT before the notice time, NOTICE
 * for 1.2 seconds after it, then IN_GROOVE, and END from the tail time on. Constructors take
 * seconds and convert them to samples with OrDef.s_sSampleRate. The regular groove block also
 * inserts SCORE_FEEDBACK for the last 2 seconds before the tail, while the absolute variant does
 * not. Reset clears the per-play flags down the inheritance chain.
 */
using UnityEngine;

/// <summary>
/// Base block: it reports END for any sample and a chain count of zero. Subclasses supply the phase
/// boundaries.
/// </summary>
public class OrTimeLineBlock
{
    public long lTimingNotice;
    public long lTimingBlockTail;
    public bool bNoticed;

    public OrTimeLineBlock(){}

    public virtual void Reset()
    {
        bNoticed = false;
    }

    public virtual int GetChainCount()
    {
        return 0;
    }

    public virtual OrDef.eTIMELINE_BLOCK_STATE CheckState(long lNowSample)
    {
        return OrDef.eTIMELINE_BLOCK_STATE.END;
    }
}

public class OrTimeLineBlockLastGroove : OrTimeLineBlock
{
    private const float c_fTimingStart = 1.2f;

    public long lTimingStart;
    public bool bStarted;
    public bool bFirstBlock;
    public int sGrooveIndex;

    public OrTimeLineBlockLastGroove() { }

    /// <summary>
    /// Notice and tail are given in seconds. The start lies 1.2 seconds after the notice, and the
    /// groove index is always 2 for this block.
    /// </summary>
    public OrTimeLineBlockLastGroove(float fTimingNotice, float fTimingBlockTail)
    {
        lTimingNotice = (long)(fTimingNotice * OrDef.s_sSampleRate);
        lTimingBlockTail = (long)(fTimingBlockTail * OrDef.s_sSampleRate);
        lTimingStart = lTimingNotice + (long)(c_fTimingStart * OrDef.s_sSampleRate);
        sGrooveIndex = 2;
    }

    public override OrDef.eTIMELINE_BLOCK_STATE CheckState(long lNowSample)
    {
        if (lNowSample < lTimingNotice)
        {
            return OrDef.eTIMELINE_BLOCK_STATE.WAIT;
        }
        if (lNowSample < lTimingStart)
        {
            return OrDef.eTIMELINE_BLOCK_STATE.NOTICE;
        }
        if (lNowSample < lTimingBlockTail)
        {
            return OrDef.eTIMELINE_BLOCK_STATE.IN_GROOVE;
        }
        return OrDef.eTIMELINE_BLOCK_STATE.END;
    }

    public override void Reset()
    {
        base.Reset();
        bStarted = false;
    }
}

public class OrTimeLineBlockGroove : OrTimeLineBlockLastGroove
{
    protected const float c_fTimingStart = 1.2f;
    public const float c_fTimingScoreFB = -2.0f;

    public long lTimingScoreFeedback;
    public bool bScoreFeedBacked;

    public OrTimeLineBlockGroove() { }

    /// <summary>
    /// For example, notice 10 s and tail 40 s give NOTICE from 10 s, IN_GROOVE from 11.2 s,
    /// SCORE_FEEDBACK from 38 s and END from 40 s.
    /// </summary>
    public OrTimeLineBlockGroove(float fTimingNotice, float fTimingBlockTail, int sIndex_)
    {
        lTimingNotice = (long)(fTimingNotice * OrDef.s_sSampleRate);
        lTimingStart = (long)((fTimingNotice + c_fTimingStart) * OrDef.s_sSampleRate);
        lTimingScoreFeedback = (long)((fTimingBlockTail + c_fTimingScoreFB) * OrDef.s_sSampleRate);
        lTimingBlockTail = (long)(fTimingBlockTail * OrDef.s_sSampleRate);
        sGrooveIndex = sIndex_;
    }

    /// <summary>
    /// Checks run in order. If the tail is less than 3.2 seconds after the notice, the feedback
    /// time falls before the start, and IN_GROOVE is never returned.
    /// </summary>
    public override OrDef.eTIMELINE_BLOCK_STATE CheckState(long lNowSample)
    {
        if (lNowSample < lTimingNotice)
        {
            return OrDef.eTIMELINE_BLOCK_STATE.WAIT;
        }
        if (lNowSample < lTimingStart)
        {
            return OrDef.eTIMELINE_BLOCK_STATE.NOTICE;
        }
        if (lNowSample < lTimingScoreFeedback)
        {
            return OrDef.eTIMELINE_BLOCK_STATE.IN_GROOVE;
        }
        if (lNowSample < lTimingBlockTail)
        {
            return OrDef.eTIMELINE_BLOCK_STATE.SCORE_FEEDBACK;
        }
        return OrDef.eTIMELINE_BLOCK_STATE.END;
    }

    public override void Reset()
    {
        base.Reset();
        bScoreFeedBacked = false;
    }
}

public class OrTimeLineBlockGrooveAbsolute : OrTimeLineBlockGroove
{
    public OrTimeLineBlockGrooveAbsolute() { }

    /// <summary>
    /// Leaves lTimingScoreFeedback at 0. Its CheckState never reads it, so this block goes straight
    /// from IN_GROOVE to END at the tail.
    /// </summary>
    public OrTimeLineBlockGrooveAbsolute(float fTimingNotice, float fTimingBlockTail, int sIndex_)
    {
        lTimingNotice = (long)(fTimingNotice * OrDef.s_sSampleRate);
        lTimingStart = (long)((fTimingNotice + c_fTimingStart) * OrDef.s_sSampleRate);
        lTimingBlockTail = (long)(fTimingBlockTail * OrDef.s_sSampleRate);
        sGrooveIndex = sIndex_;
    }

    public override OrDef.eTIMELINE_BLOCK_STATE CheckState(long lNowSample)
    {
        if (lNowSample < lTimingNotice)
        {
            return OrDef.eTIMELINE_BLOCK_STATE.WAIT;
        }
        if (lNowSample < lTimingStart)
        {
            return OrDef.eTIMELINE_BLOCK_STATE.NOTICE;
        }
        if (lNowSample < lTimingBlockTail)
        {
            return OrDef.eTIMELINE_BLOCK_STATE.IN_GROOVE;
        }
        return OrDef.eTIMELINE_BLOCK_STATE.END;
    }

    public override void Reset()
    {
        base.Reset();
    }
}
