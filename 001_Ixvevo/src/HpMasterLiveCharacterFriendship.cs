/// <summary>
/// ライブ仕様の絆テキスト表示に使用するテキスト画像.
/// </summary>
public class HpMasterLiveCharacterFriendship : HpMasterData
{
    /// <summary>
    /// 絆ID.
    /// </summary>
    public int		characterFriendshipId   = 0;

	/// <summary>
	/// テキスト画像のパス.
    /// </summary>
    public string	textImagePath           = string.Empty;

	/// <summary>
	/// Builds debug text from the bond id and the image path. textImagePath defaults to an empty
	/// string rather than null, so ToString works on a freshly created instance.
	/// </summary>
	public override string ToString()
	{
		string str = "[HpMasterLiveCharacterFriendship]";

		str += "characterFriendshipId" + characterFriendshipId.ToString() + ", ";
		str += "textImagePath=" + textImagePath.ToString();

		return str;
	}
}
