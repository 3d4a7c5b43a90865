/// <summary>
/// 説明画像マスター.
/// </summary>
public class HpMasterDescriptions : HpMasterData
{	
	/// <summary>
	/// イベントID
	/// </summary>
	public int		eventId		= 0;

	/// <summary>
	/// イベント種別
	/// </summary>
	public string 	eventType	= string.Empty;
	
	/// <summary>
	/// 説明画像のパス
	/// </summary>
	public string 	imagePath	= string.Empty;
	
	/// <summary>
	/// 説明文章
	/// </summary>
	public string 	description	= string.Empty;

	public override string ToString()
	{
		string str = "[HpMasterDescriptions] ";
		
		str += "eventId=" + eventId.ToString() + ", ";
		str += "eventType=" + eventType + ",";
		str += "imagePath " + imagePath + ",";
		str += "description " + description;

		return str;
	}
}
