using System;
using System.Collections.Generic;

/// <summary>
/// イベントデータのリスト
/// </summary>
public abstract class HpEventDataList 
{
	/// <summary>
	/// Registers the request on the cluster, and cbCallback runs once the list has been rebuilt
	/// from the response.
	/// </summary>
	public abstract void RequestEventData( HpAPICacheCluster pCluster, Action cbCallback );

	/// <summary>
	/// 存在しているイベントを探す
	/// </summary>
	/// <returns>見つからなかったらnull</returns>
	public abstract HpEventData GetInSessionEvent();

	/// <summary>
	/// 受け取り可能な絆指標を探す
	/// </summary>
	public abstract List<HpEventData> GetAccessibleEvent();

	/// <summary>
	/// Reports whether the list object exists, not whether a response has arrived.
	/// </summary>
	public abstract bool IsCached();
}
