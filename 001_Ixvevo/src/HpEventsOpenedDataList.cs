/*
 * Builds one sorted list of opened events from the response. Every marathon is wrapped as
 * HpMarathonEventOpenedData and every cycle as HpCycleEventOpenedData, and the combined list is
 * sorted so the events that end latest come first.
 */
using System;
using System.Collections.Generic;
/// <summary>
/// イベント一覧を取得したデータ。
/// </summary>
public class HpEventsOpenedDataList
{

        public List<HpEventOpenedData>  events;
        public HpEventsOpenedDataList(HpResponseEventsOpened pResponse)
        {
            events = new List<HpEventOpenedData>();

            for (int i = 0; i < pResponse.marathons.Count; ++i)
            {
            HpEventOpenedData pData = new HpMarathonEventOpenedData(pResponse.marathons[i], eEVENT_TYPE.MARATHON);
                events.Add(pData);
            }
            for (int i = 0; i < pResponse.cycles.Count; ++i)
            {
            HpEventOpenedData pData = new HpCycleEventOpenedData(pResponse.cycles[i], eEVENT_TYPE.CYCLE);
                events.Add(pData);
            }

            // ソートしておく。
            events.Sort((pX, pY) =>
            {
                int result = 0;

                // 終了日時が大きい順
                if (pY.eventData.endAt != pX.eventData.endAt)
                {
                    result = (int)(pY.eventData.endAt - pX.eventData.endAt);
                }
                // IDが大きい方が上
                else if (pY.eventData.id != pX.eventData.id)
                {
                    result = pY.eventData.id - pX.eventData.id;
                }
                // 種類の大きい方が上
                else
                {
                    result = (int)pY.eventType - (int)pX.eventType;
                }

                return result;
            });
        }
}
