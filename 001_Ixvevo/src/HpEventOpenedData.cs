/*
 * Abstract base for one opened event: it holds the event response and its type, plus two drama
 * lists that subclasses fill in CreateEventDramas from the user's drama data. ClearDramasList
 * empties both lists in place, so subclasses can call it before refilling them.
 */
using System.Collections.Generic;

public abstract class HpEventOpenedData
{
    public HpResponseEvent                      eventData;
    public eEVENT_TYPE                          eventType;
    public List<HpMasterDrama>                  releasedDramas;
    public List<HpMasterDrama>                  nextDramas = new List<HpMasterDrama>();  // 解放するドラマリスト
    public int                                  focusCardNumber;// 強調カードの番号

    /// <summary>
    /// Both lists start empty, so subclasses can add to them without null checks.
    /// </summary>
    public HpEventOpenedData(HpResponseEvent pEventData, eEVENT_TYPE eEventType)
    {
        this.eventData = pEventData;
        this.eventType = eEventType;
        releasedDramas = new List<HpMasterDrama>();
        nextDramas = new List<HpMasterDrama>();
    }

    public abstract void CreateEventDramas(HpResponseUserDramas pUserDramas);

	/// <summary>
	///  強調カードの衣装を取得する
	/// </summary>
    public abstract HpMasterCardCostume GetFocusCardCostume();

	/// <summary>
	/// 解放済み、未解放対象のドラマをクリアする
	/// </summary>
    protected void ClearDramasList()
    {
        releasedDramas.Clear();
        nextDramas.Clear();
    }
}
