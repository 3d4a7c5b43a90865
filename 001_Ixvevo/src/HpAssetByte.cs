/*
 * Holds a file's name, extension and raw byte contents.
 */
using UnityEngine;

public class HpAssetByte
{
  // ファイル名
  public string filename = string.Empty;

  // 拡張子
  public string fileExt = string.Empty;

  // データ
  public byte[] data;
}
