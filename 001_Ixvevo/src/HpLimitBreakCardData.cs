using UnityEngine;

public class HpLimitBreakCardData
{
    /// <summary>
    /// ユーザーカードデータ.
    /// </summary>
    private HpUserCard mbrUserCard;

    /// <summary>
    /// マスターカードデータ.
    /// </summary>
    private HpMasterCard mbrMasterCard;

    /// <summary>
    /// マスターカードコスチュームデータ.
    /// </summary>
    private HpMasterCardCostume mbrMasterCostume;

    /// <summary>
    /// マイデスク画像.
    /// </summary>
    private Sprite mbrMydeskIamge;

    /// <summary>
    /// 開始時の突破数.
    /// </summary>
    private int mbrStartCount;

    /// <summary>
    /// 現在の突破数.
    /// </summary>
    private int mbrCurrnetCount;

    /// <summary>
    /// 限界突破完了の突破数.
    /// </summary>
    private int mbrEndCount;

    /// <summary>
    /// 限界突破MAX状態での突破数.
    /// </summary>
    private int mbrOverLimitBreakCount;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="pUserCard"></param>
    /// <param name="sBeforeCount"></param>
    /// <param name="sAfterCount"></param>
    public HpLimitBreakCardData(HpUserCard pUserCard, int sBeforeCount, int sAfterCount)
    {
        mbrUserCard = pUserCard;
        mbrMasterCard = pUserCard.GetMasterCard();
        mbrStartCount = sBeforeCount;
        mbrCurrnetCount = sBeforeCount;
        mbrEndCount = sAfterCount;
        mbrMasterCostume = HpDef.GetCardCostumeFromUserCard(pUserCard);

        // The sprite loads asynchronously; GetMydeskSprite can return null until the callback
        // fires.
        if (mbrMasterCard.rarity >= 2)
        {
            mbrMasterCostume.GetSpriteMydesk((pSprite) =>
            {
                mbrMydeskIamge = pSprite;
            });
        }

        // Running the constructor's own after count through the setter counts an over-max break
        // only when the start already reaches the master max.
        if (sBeforeCount >= mbrMasterCard.limitBreakingsMaxCount)
        {
            SetLimitBreakCount(sAfterCount);
        }
    }

    /// <summary>
    /// アニメーションの再生するレアリティかどうか.
    /// </summary>
    /// <returns>アニメーションを再生する true.</returns>
    public bool IsPlayAnimationRarity()
    {
        return (mbrMasterCard.rarity >= 2);
    }

    /// <summary>
    /// 限界突破数を設定.
    /// </summary>
    /// <param name="sLimitBreakCount">現在の限界突破数.</param>
    public void SetLimitBreakCount(int sLimitBreakCount)
    {
        // A lower count moves the start back; a higher one only extends the end. Counts in between
        // change nothing.
        if (sLimitBreakCount < mbrStartCount)
        {
            mbrStartCount = sLimitBreakCount;
            mbrCurrnetCount = mbrStartCount;
        }
        else if (sLimitBreakCount > mbrEndCount)
        {
            mbrEndCount = sLimitBreakCount;
        }

        // Each call at or past both the end and the master max adds one over-max break, for
        // example extra copies obtained while already maxed.
        if (mbrEndCount >= mbrMasterCard.limitBreakingsMaxCount
            && sLimitBreakCount >= mbrEndCount)
        {
            mbrOverLimitBreakCount++;
        }
    }

    /// <summary>
    /// 限界突破数を更新.
    /// </summary>
    public void UpdateCount()
    {
        mbrCurrnetCount++;
    }


    /// <summary>
    /// 以前の突破数を取得.
    /// </summary>
    /// <returns>以前の突破数</returns>
    public int GetPrevCount()
    {
        // Before the first UpdateCount this is one below the starting count, such as -1 for a
        // start of 0.
        return mbrCurrnetCount - 1;
    }

    /// <summary>
    /// 現在の突破数を取得.
    /// </summary>
    /// <returns>現在の突破数</returns>
    public int GetCurrentCount()
    {
        return mbrCurrnetCount;
    }

    /// <summary>
    /// ユーザーカードデータ.
    /// </summary>
    /// <returns></returns>
    public HpUserCard GetUserCard()
    {
        return mbrUserCard;
    }

    /// <summary>
    /// マスターカードデータ.
    /// </summary>
    /// <returns></returns>
    public HpMasterCard GetMasterCard()
    {
        return mbrMasterCard;
    }

    /// <summary>
    /// マイデスク画像.
    /// </summary>
    /// <returns></returns>
    public Sprite GetMydeskSprite()
    {
        return mbrMydeskIamge;
    }

    /// <summary>
    /// 開始時の突破数.
    /// </summary>
    /// <returns></returns>
    public int GetBeforeCount()
    {
        return mbrStartCount;
    }

    /// <summary>
    /// 限界突破完了数.
    /// </summary>
    /// <returns></returns>
    public int GetAfterCount()
    {
        return mbrEndCount;
    }

    /// <summary>
    /// 限界突破MAX状態での突破数.
    /// </summary>
    /// <returns></returns>
    public int GetMaxOverCount()
    {
        return mbrOverLimitBreakCount;
    }

    /// <summary>
    /// 限界突破完了.
    /// </summary>
    /// <returns>突破数が突破完了数以上.</returns>
    public bool IsLimitBreakEnd()
    {
        return (mbrCurrnetCount >= mbrEndCount);
    }

    /// <summary>
    /// 限界突破MAX.
    /// </summary>
    /// <returns>現在の突破数がMAX突破数以上.</returns>
    public bool IsMaxLimitBreak()
    {
        return (mbrCurrnetCount >= mbrMasterCard.limitBreakingsMaxCount);
    }
}
