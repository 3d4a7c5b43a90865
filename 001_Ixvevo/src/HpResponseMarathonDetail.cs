/*
 * Bundles a marathon's data with the user's marathon data and classifies the server time from
 * HpAPIManager.GetServerTime against the marathon's four timestamps, so the result changes with
 * when it is called.
 */
using UnityEngine;

[System.Serializable]
public class HpResponseMarathonDetail
{
	public HpResponseMarathonData marathon = new HpResponseMarathonData();
	public HpResponseMarathonUserData user = new HpResponseMarathonUserData();

	public HpDef.eEVENT_STATUS GetMarathonStatus()
	{
		long _serverTime = HpAPIManager.GetServerTime();
		long startAt = this.marathon.startAt;
		long endAt = this.marathon.endAt;
		long collectingEndAt = this.marathon.collectingEndAt;
		long openCloseEndAt = this.marathon.openCloseEndAt;

		// The windows are half-open and tested in order; with startAt 100, endAt 200,
		// collectingEndAt 250 and openCloseEndAt 300, time 200 gives AGGREGATING, while 99 and 300
		// give CLOSE.
		if ((startAt <= _serverTime) && (_serverTime < endAt))
		{
			return HpDef.eEVENT_STATUS.OPEN;
		}
		else if ((endAt <= _serverTime) && (_serverTime < collectingEndAt))
		{
			return HpDef.eEVENT_STATUS.AGGREGATING;
		}
		else if ((collectingEndAt <= _serverTime) && (_serverTime < openCloseEndAt))
		{
			return HpDef.eEVENT_STATUS.ACCEPTING_REWARD;
		}
		return HpDef.eEVENT_STATUS.CLOSE;
	}
}
