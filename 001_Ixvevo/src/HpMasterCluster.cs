using System.Buffers.Binary;
using System.Collections.Generic;

/// <summary>
/// マスタクラスタ: one master data file (after HpCrypt), holding the rows of one table as master bins.
/// Layout: [int64 bin count], then for each bin [int64 id][int32 byte length][bin bytes].
/// Numbers are big-endian unless bIsLittleEndian is set. Each Decode_* call reads at sIndex and moves it past what it read.
/// </summary>
public class HpMasterCluster
{
	/// <summary>
	/// クラスタファイルの拡張子.
	/// </summary>
	public const string cEXTENSION_FORMAT = ".cst";

	/// <summary>
	/// 全ビンを ID をキーにして取り出す. A repeated id keeps the later bin.
	/// </summary>
	public static Dictionary<long, byte[]> Decode_ToMasterBins(byte[] pCluster, bool bIsLittleEndian = false)
	{
		var result = new Dictionary<long, byte[]>();
		int index = 0;
		long binNum = Decode_MstBinNum(pCluster, ref index, bIsLittleEndian);
		for (long i = 0; i < binNum; ++i)
		{
			long id = Decode_MstBinID(pCluster, ref index, bIsLittleEndian);
			result[id] = Decode_MstBinData(pCluster, ref index, bIsLittleEndian);
		}
		return result;
	}

	/// <summary>
	/// ビン数 (ヘッダ).
	/// </summary>
	public static long Decode_MstBinNum(byte[] pCluster, ref int sIndex, bool bIsLittleEndian)
	{
		return ReadInt64(pCluster, ref sIndex, bIsLittleEndian);
	}

	/// <summary>
	/// ビンの ID.
	/// </summary>
	public static long Decode_MstBinID(byte[] pCluster, ref int sIndex, bool bIsLittleEndian)
	{
		return ReadInt64(pCluster, ref sIndex, bIsLittleEndian);
	}

	/// <summary>
	/// ビンのデータ (長さ + 本体).
	/// </summary>
	public static byte[] Decode_MstBinData(byte[] pCluster, ref int sIndex, bool bIsLittleEndian)
	{
		var span = new System.ReadOnlySpan<byte>(pCluster, sIndex, 4);
		int length = bIsLittleEndian ? BinaryPrimitives.ReadInt32LittleEndian(span) : BinaryPrimitives.ReadInt32BigEndian(span);
		sIndex += 4;
		byte[] bin = new System.ReadOnlySpan<byte>(pCluster, sIndex, length).ToArray();
		sIndex += length;
		return bin;
	}

	private static long ReadInt64(byte[] pCluster, ref int sIndex, bool bIsLittleEndian)
	{
		var span = new System.ReadOnlySpan<byte>(pCluster, sIndex, 8);
		sIndex += 8;
		return bIsLittleEndian ? BinaryPrimitives.ReadInt64LittleEndian(span) : BinaryPrimitives.ReadInt64BigEndian(span);
	}
}
