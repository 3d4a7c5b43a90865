/*
 * Holds the player's profile counters: level and exp, AP and LP with their caps, free and paid
 * stones, money and produce points. Server data arrives by two paths. SetPoints fills the currency
 * counters from point lists, while SetStatusPoints sets AP and LP and turns the server's rest
 * seconds into absolute full-recovery times. GetApRestSec and GetLpRestSec later read the client
 * clock, recount AP or LP from those stored times and return a per-step second count. The spending
 * helpers lower the counters locally without sending any request.
 */
using System;

public class HpUserDataCommon : HpUserTableBase
{
    public string name = string.Empty;

    public int level;

    public int exp;

    public int ap;

    public int apMax;

    public int lp;

    public int lpMax;

    public int freeStone;

    public int paidStone;

    public int money;

    public int producePoint;

    public int presentsCount;

    public int announcementsCount;

    /// <summary>
    /// Absolute client-clock time at which AP is full, or 0 when SetStatusPoints found AP already
    /// at its cap.
    /// </summary>
    private long apFullRecoveryTime;

    private long lpFullRecoveryTime;

    public HpUserDataCommon()
    {
    }

    public override void RequestAPI(Action pCbOnEnd)
    {
        HpAPIManager.ReqAPI<HpResponsePoints>(HpAPIDef.eAPITYPE.GET_POINTS,
            delegate(HpResponsePoints pResponse)
            {
                SetPoints(pResponse);
                if (null != pCbOnEnd)
                {
                    pCbOnEnd();
                }
            });
    }

    public override void AddApiCacheToCluster(HpAPICacheCluster pCluster, Action pCbOnEnd)
    {
        pCluster.AddCache<HpResponsePoints>(HpAPIDef.eAPITYPE.GET_POINTS,
            delegate(HpResponsePoints pResponse)
            {
                SetPoints(pResponse);
                if (null != pCbOnEnd)
                {
                    pCbOnEnd();
                }
            });
    }

    public int CalculateExpFromCurrentLevel()
    {
        int levelExp = 0;
        // Total exp minus the exp listed for the current level, which gives progress inside this
        // level.
        HpDef.TryGetUserLevelExp(level, out levelExp);
        return exp - levelExp;
    }

    public int CalculateNextLevelExp()
    {
        int levelExpCurrent = 0, levelExpNext = 0;
        bool isSuccessCurrent = HpDef.TryGetUserLevelExp(level, out levelExpCurrent);
        bool isSuccessNext = HpDef.TryGetUserLevelExp(level + 1, out levelExpNext);
        // Returns 0 unless both the current and the next level have an entry in the level table.
        if (isSuccessCurrent && isSuccessNext)
        {
            return levelExpNext - levelExpCurrent;
        }
        return 0;
    }

    public double GetApRestSec()
    {
        double restSec = 0.0f;
        long ctime = HpDef.GetCurrentClientTime();

        // Once the full-recovery time has passed, ap is set to apMax here.
        if (ap < apMax && ctime < apFullRecoveryTime)
        {
            // Example with 180-second steps: apMax 10 and 480 seconds left give 480 / 180 = 2,
            // plus 1, so three points are missing and ap becomes 7. The return value is 180 minus
            // 480 % 180 (120), which is 60.
            double remainingTimeSec = (double) (apFullRecoveryTime - ctime);
            int remainingHealCount = (int) (remainingTimeSec / 180d) + 1;
            restSec = 180d - (remainingTimeSec % 180d);
            ap = apMax - remainingHealCount;
        }
        else if (ap < apMax)
        {
            ap = apMax;
        }

        return restSec;
    }

    public double GetLpRestSec()
    {
        double restSec = 0.0f;
        long ctime = HpDef.GetCurrentClientTime();

        // Uses the same arithmetic as GetApRestSec with 1800-second steps, but does not check lp <
        // lpMax first. A stored time of 0 for a full gauge still lands in the else branch.
        if (ctime < lpFullRecoveryTime)
        {
            double remainingTimeSec = (double) (lpFullRecoveryTime - ctime);
            int remainingHealCount = (int) (remainingTimeSec / 1800d) + 1;
            restSec = 1800d - (remainingTimeSec % 1800d);
            lp = lpMax - remainingHealCount;
        }
        else
        {
            if (lp < lpMax)
            {
                lp = lpMax;
            }
            restSec = 0.0f;
        }
        return restSec;
    }

    public long GetApFullRecoveryRemainingTime()
    {
        // Negative once the stored time has passed, including when it was set to 0 for a full
        // gauge.
        return apFullRecoveryTime - HpDef.GetCurrentClientTime();
    }

    public long GetLpFullRecoveryRemainingTime()
    {
        return lpFullRecoveryTime - HpDef.GetCurrentClientTime();
    }

    public int GetTotalStone()
    {
        return freeStone + paidStone;
    }

    public void ConsumeStone(int sConsumeNum, bool isPaidOnly = false)
    {
        if (isPaidOnly)
        {
            // Paid-only spending never touches freeStone.
            paidStone -= sConsumeNum;
        }
        else
        {
            // Free stones go first, and any shortfall carries into paid stones. Example: free 3,
            // paid 10, consume 5 gives free -2, then paid 8 and free 0.
            freeStone -= sConsumeNum;
            if (freeStone < 0)
            {
                paidStone += freeStone;
                freeStone = 0;
            }
        }
    }

    public void UpdateName(string pUpdateName)
    {
        name = pUpdateName;
    }

    public void SetPoints(HpResponsePoints pRes)
    {
        for (int i = 0; i < pRes.points.Count; i++)
        {
            // Only the ids listed here are copied. AP entries and any other ids, including the
            // combined STONE id, leave the fields unchanged; ap is set through SetStatusPoints
            // instead.
            switch (pRes.points[i].pointId)
            {
                case (int) HpDef.ePOINT.AP:
                    break;
                case (int) HpDef.ePOINT.MONEY:
                    money = pRes.points[i].quantity;
                    break;
                case (int) HpDef.ePOINT.PRODUCE_POINT:
                    producePoint = pRes.points[i].quantity;
                    break;
                case (int) HpDef.ePOINT.STONE_FREE:
                    freeStone = pRes.points[i].quantity;
                    break;
                case (int) HpDef.ePOINT.STONE_PAID:
                    paidStone = pRes.points[i].quantity;
                    break;
                default:
                    break;
            }
        }
    }

    public void SetPoints(HpResponseGashaUserData pRes)
    {
        // Repacks the gacha response's point array into an HpResponsePoints, so the list-based
        // overload applies the same per-id rules.
        var pRetPoints = new HpResponsePoints();
        for (int i = 0; i < pRes.points.Length; i++)
        {
            pRetPoints.points.Add(new HpResponsePoint(pRes.points[i].pointId, pRes.points[i].quantity));
        }
        SetPoints(pRetPoints);
    }

    public void ReducePoint(int sPointId, int sReducePoint)
    {
        switch (sPointId)
        {
            // The combined stone id spends free stones first through ConsumeStone. The two
            // specific stone ids below subtract only from their own counter.
            case (int) HpDef.ePOINT.STONE:
                ConsumeStone(sReducePoint);
                break;
            case (int) HpDef.ePOINT.MONEY:
                money -= sReducePoint;
                break;
            case (int) HpDef.ePOINT.PRODUCE_POINT:
                producePoint -= sReducePoint;
                break;
            case (int) HpDef.ePOINT.STONE_FREE:
                freeStone -= sReducePoint;
                break;
            case (int) HpDef.ePOINT.STONE_PAID:
                paidStone -= sReducePoint;
                break;
            default:
                break;
        }
    }

    public void SetStatusPoints(HpResponseStatusPoints pRes)
    {
        if (null == pRes)
        {
            // A null response leaves every field unchanged.
            return;
        }

        // ap
        if (pRes.ValidateAp())
        {
            ap = pRes.ap;
        }
        if (pRes.ValidateApMax())
        {
            apMax = pRes.apMax;
        }
        // Runs after ap and apMax are updated, so the recovery time uses the new values from this
        // same response.
        if (pRes.ValidateApRestSec())
        {
            if (ap < apMax)
            {
                // Stored as an absolute client time, so GetApRestSec can recount AP later without
                // another request.
                apFullRecoveryTime = HpDef.GetCurrentClientTime() +
                                 CalcRemainingTime(apMax, ap, pRes.apRestSec, 180d);
            }
            else
            {
                apFullRecoveryTime = 0L;
            }
        }

        // lp
        if (pRes.ValidateLp())
        {
            lp = pRes.lp;
        }
        if (pRes.ValidateLpMax())
        {
            lpMax = pRes.lpMax;
        }
        if (pRes.ValidateLpRestSec())
        {
            if (lp < lpMax)
            {
                lpFullRecoveryTime = HpDef.GetCurrentClientTime() +
                                 CalcRemainingTime(lpMax, lp, pRes.lpRestSec, 1800d);
            }
            else
            {
                lpFullRecoveryTime = 0L;
            }
        }
    }

    static long CalcRemainingTime(int max, int current, double restSec, double recoverySec)
    {
        // Example: max 10, current 7, restSec 60, step 180 gives (10 - 8) * 180 = 360, plus 180 -
        // 60 = 120, so 480 seconds until full. GetApRestSec then turns that back into ap 7 and a
        // return value of 60.
        double mainTimeSec = (max - (current + 1)) * recoverySec;
        double subTimeSec = recoverySec - restSec;
        return (long)(mainTimeSec + subTimeSec);
    }
}
