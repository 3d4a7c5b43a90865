/// <summary>
/// Wraps one marathon event response so it can be handled as generic event data, answering the base
/// class's queries by passing the response's id to HpDef or HpScreenMarathonEvent helpers.
/// </summary>
public class HpMarathonData : HpEventData
{
    // 共通使用用Data
    HpResponseMarathonData mbrData;

    public HpMarathonData(HpResponseMarathonData pData, eEVENT_TYPE eType) : base(eType)
    {
        mbrData = pData;
    }

    /// <summary>
    /// 引数のアクションを実行
    /// </summary>
    public override void RequestDetail(System.Action cbCallback)
    {
        // No detail has to be fetched, so the callback runs immediately and synchronously.
        cbCallback();
    }

    /// <summary>
    ///  今回の配信期間のイベントかどうか
    /// </summary>
    public override bool CheckInSessionEvent()
    {
        return HpDef.CheckHoldingMarathonEvent(mbrData.id);
    }

    /// <summary>
    ///  配信期間中のイベントかどうか
    /// </summary>
    public override bool CheckAccessibleEvent()
    {
        // 配信期間中のイベントかどうか
        return HpDef.CheckAccessibleMarathonEvent(mbrData.id);
    }

    /// <summary>
    /// 引数IDと一致しているか
    /// </summary>
    public override bool IsEqualId(int sId)
    {
        return (sId == mbrData.id);
    }

    public override HpDeckParam GetDeckTotalParam(HpUserDeck pDeck)
    {
        // The total is computed from the deck alone; the event id plays no part.
        return HpScreenMarathonEvent.GetDeckTotalParam(pDeck);
    }

    /// <summary>
    /// イベントスペシャルのパーセンテージ
    /// </summary>
    public override int GetEventSpecial(HpUserCard pUserCard)
    {
        return HpDef.GetMarathonSpecialEffectPercent(pUserCard, mbrData.id);
    }


    public override HpResponseEvent GetData()
    {
        // Returns the same response object as GetMarathonData, typed as the base response.
        return mbrData;
    }

    public HpResponseMarathonData GetMarathonData()
    {
        return mbrData;
    }
}
