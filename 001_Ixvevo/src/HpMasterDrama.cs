using UnityEngine;
using System.Linq;

/// <summary>
/// A story drama record. The int flags use HpMasterCommon.BOOLEAN, where any value other than FALSE
/// means true.
/// </summary>
public class HpMasterDrama : HpMasterData
{
	/// <summary>
	/// ドラマのタイプ.
	/// </summary>
	public string 	type						= string.Empty;

	/// <summary>
	/// タイトル.
	/// </summary>
	public string 	title						= string.Empty;

	/// <summary>
	/// ボイスを持っているか.
	/// </summary>
	public int		hasVoice					= 0;

	/// <summary>
	/// 説明文.
	/// </summary>
	public string 	description					= string.Empty;

	/// <summary>
	/// アイテムで解放できるドラマかどうか.
	/// </summary>
	public int		isReleasableByItem			= 0;

	/// <summary>
	/// 事前解放されているかどうか.
	/// </summary>
	public int		isPreReleased				= 0;

	/// <summary>
	/// 優先度.
	/// </summary>
	public int		priority					= 0;

	/// <summary>
	/// 解放に必要なアイテムの数.
	/// </summary>
	public int		requiringItemCount			= 0;

	/// <summary>
	/// 次のストーリーのID.
	/// </summary>
	public int		nextDramaId					= 0;

	/// <summary>
	/// イベントのストーリーか.
	/// </summary>
	public int		extraStoryId				= 0;

	/// <summary>
	/// イベントの種別.
	/// </summary>
	public string	eventType					= string.Empty;

	/// <summary>
	/// イベントID.
	/// </summary>
	public int		eventId						= 0;

	/// <summary>
	/// 解放条件文言.
	/// </summary>
	public string	releaseConditionText		= string.Empty;

	/// <summary>
	/// スケジュールID.
	/// </summary>
	public int		scheduleId					= 0;

	/// <summary>
	/// サムネイル画像のパス.
	/// </summary>
	public string   thumbnailImagePath          = string.Empty;
	
	/// <summary>
	/// アイテムで解放できるドラマかどうか.
	/// </summary>
	public bool IsReleasableByItem()
	{
		return !(isReleasableByItem == (int)HpMasterCommon.BOOLEAN.FALSE);
	}
	
	/// <summary>
	/// 事前に解放されているかどうか.
	/// </summary>
	public bool IsPreReleased()
	{
		return !(isPreReleased == (int)HpMasterCommon.BOOLEAN.FALSE);
	}

	/// <summary>
	/// ボイス有無を取得.
	/// </summary>
	public bool HasVoice()
	{
		return !(this.hasVoice == (int)HpMasterCommon.BOOLEAN.FALSE);
	}
	
	/// <summary>
	/// AssetsデータBackUp-Master取得.
	/// </summary>
	public HpMasterDramaAssets GetMasterDramaAssets()
	{
		// Searches the whole DramaAssets master and returns the first asset whose dramaId equals
		// keyId, or null if there is none.
		return HpMasterManager.GetMasterData<HpMasterDramaAssets>().Values.FirstOrDefault(pData => pData.dramaId == keyId);
	}	

	public override string ToString()
	{
		string str = "[HpMasterDrama] ";

		str += "title="						+ title.ToString() + ", ";
		str += "hasVoice="					+ hasVoice.ToString() + ", ";
		str += "description=" 				+ description.ToString() + ", ";
		str += "isReleasableByItem=" 		+ isReleasableByItem.ToString() + ", ";
		str += "isPreReleased=" 			+ isPreReleased.ToString() + ", ";
		str += "priority=" 					+ priority.ToString() + ", ";
		str += "requiringItemCount=" 		+ requiringItemCount.ToString() + ", ";
		str += "nextDramaId="				+ nextDramaId.ToString() + ", ";
		str += "extraStoryId="				+ extraStoryId.ToString() + ", ";
		str += "eventId="					+ eventId.ToString() + ", ";
		str += "eventType="					+ eventType.ToString() + ", ";
		str += "releaseConditionText="		+ releaseConditionText.ToString() + ", ";
		str += "scheduleId="				+ scheduleId.ToString();
        // Follows scheduleId with no separator.
        str += "thumbnailImagePath" + thumbnailImagePath.ToString();		

		return str;
	}
}
