/*
 * Pairs a checksum string with a file name; the constructor sets both public fields.
 */
using UnityEngine;

public class HpAssetCheckSum
{
	/// <summary>
	/// チェックサム
	/// </summary>
	public string checksum = string.Empty;
	/// <summary>
	/// ファイル名
	/// </summary>
	public string fileName = string.Empty;

	public HpAssetCheckSum(string checksum, string fileName)
	{
		this.checksum = checksum;
		this.fileName = fileName;
	}
}
