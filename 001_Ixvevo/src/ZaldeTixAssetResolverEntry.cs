/*
 * Stores five asset paths passed to the constructor and hands each back unchanged through a
 * getter. Only the per-character lookup adds logic, turning a missing character ID into an empty
 * string.
 */
using System.Collections.Generic;

public class ZaldeTixAssetResolverEntry
{
	/// <summary>
	/// データアセットのファイルパス.
	/// </summary>
	private string mbrDataAssetPath;

	/// <summary>
	/// ステージ装飾アセットのファイルパス.
	/// </summary>
	private string mbrStageDecoAssetPath;

	/// <summary>
	/// 2D用ステージ装飾アセットのファイルパス.
	/// </summary>
	private string mbrStageDecoAsset2dPath;

	/// <summary>
	/// キャラクター追加データアセットのファイルパス.
	/// </summary>
	private Dictionary<int,string> mbrDataExAssetPaths;
	
	/// <summary>
	/// 2DLive用データアセットのファイルパス.
	/// </summary>
	private string mbrDataAsset2DPath;
	
	/// <summary>
	/// Keeps the dictionary reference as given; GetCharacterExAssetPath needs it to be non-null.
	/// </summary>
	public ZaldeTixAssetResolverEntry(string dataPath, string stageDecoPath, string stageDeco2dPath, Dictionary<int, string> dataExPaths, string data2DPath)
	{
		mbrDataAssetPath = dataPath;
		mbrStageDecoAssetPath = stageDecoPath;
		mbrStageDecoAsset2dPath = stageDeco2dPath;
		mbrDataExAssetPaths = dataExPaths;
		mbrDataAsset2DPath = data2DPath;
	}

	public string GetDataAssetPath()
	{
		return mbrDataAssetPath;
	}

	public string GetStageDecorationAssetPath()
	{
		return mbrStageDecoAssetPath;
	}

	public string GetStageDecorationAsset2dPath()
	{
		return mbrStageDecoAsset2dPath;
	}
	
	/// <summary>
	/// キャラクター追加データアセットのパスを返す.
	/// 無ければ空文字.
	/// </summary>
	public string GetCharacterExAssetPath(int characterId)
	{
		var ret = string.Empty;
		// TryGetValue sets ret to null on a miss, so the empty string is assigned again; for
		// example, an absent characterId 7 yields "".
		if(!mbrDataExAssetPaths.TryGetValue(characterId, out ret))
		{
			// キャラクター追加データアセットは無くてもいい
			ret = string.Empty;
		}

		return ret;
	}

	public string GetDataAsset2DPath()
	{
		return mbrDataAsset2DPath;
	}
}
