using System.Text;

/// <summary>
/// マスタビン: one master row inside a cluster, the UTF-8 JSON of the row class's public fields (HpJson).
/// Text has no byte order, so bIsLittleEndian, which tells how the cluster's numbers were written, changes nothing here.
/// </summary>
public class HpMasterBin
{
	/// <summary>
	/// マスタデータファイルの拡張子 (the bins are kept in cluster files).
	/// </summary>
	public const string cEXTENSION_FORMAT = HpMasterCluster.cEXTENSION_FORMAT;

	/// <summary>
	/// ビンから行を作る. Fields absent from the JSON keep the class's initial values.
	/// </summary>
	public static T Decode<T>(byte[] pBin, bool bIsLittleEndian = false) where T : HpMasterData
	{
		T result = System.Activator.CreateInstance<T>();
		HpJson.Decode(Encoding.UTF8.GetString(pBin), result);
		return result;
	}
}
