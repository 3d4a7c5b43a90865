/*
 * Tracks one category of downloaded files. Its stored version and base URL are saved under a key
 * through HpLocalDataManager, its temporary and version folders come from a base path, and it
 * keeps a checksum list and download and update flags. BeginDownload resets both flags, and the
 * download callback sets the download flag. Each subclass decides when the update is finished:
 * plain assets in OnUpdateEnded, master data only after a bulk asset request returns, and asset
 * bundles at once, also resetting the live asset resolver for the "Resources" key. Deleting a
 * master file clears the loaded master table whose name matches.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// ローカルのファイルを管理するクラス
/// </summary>
public abstract class HpAssetMetaDataBase
{
	/// <summary>
	/// Appended straight onto the base path, so that path needs a trailing separator.
	/// </summary>
	protected const string c_SUFFIX_VERSION_PATH = "_Versions/";
	protected const string c_SUFFIX_TMP_PATH = "_TMP/";

	/// <summary>
	/// Reset by BeginDownload and set by the download callback and the subclass hooks.
	/// </summary>
	protected bool isDownloadFinished = false;
	protected bool isUpdateFinished = false;

	/// <summary>
	/// ファイルのベースパス
	/// </summary>
	private string mbrFileBasePath = string.Empty;
	/// <summary>
	/// ローカルファイルのキー名
	/// </summary>
	private string mbrLocalFileKeyName = string.Empty;
	/// <summary>
	/// 全チェックサムのリスト
	/// </summary>
	private List<HpAssetCheckSum> mbrAssetCheckSums = new List<HpAssetCheckSum>();

	/// <summary>
	/// Locals the data asset version.
	/// </summary>
	private HpLocalDataAssetVersion mbrLocalDataAssetVersion = null;

	/// <summary>
	/// Leaves the key and base path empty.
	/// </summary>
	public HpAssetMetaDataBase() { }
	public HpAssetMetaDataBase(string keyName, string fileBasePath)
	{
		mbrLocalFileKeyName = keyName;
		mbrFileBasePath = fileBasePath;
	}


	public HpLocalDataAssetVersion GetLocalDataAssetVersion()
	{
		// Loads once and keeps the object, so later reads, changes and saves all use that same
		// instance.
		if (mbrLocalDataAssetVersion == null)
		{
			mbrLocalDataAssetVersion = HpLocalDataManager.LoadUserClass<HpLocalDataAssetVersion>(mbrLocalFileKeyName);
		}
		return mbrLocalDataAssetVersion;
	}


	/// <summary>
	/// バージョンを保存する
	/// </summary>
	/// <param name="version"></param>
	public void SetAssetVersion(uint version)
	{
		HpLocalDataAssetVersion localVersion = this.GetLocalDataAssetVersion();

		// The stored version only goes up: with 5 stored, 3 or 5 is ignored and nothing is saved,
		// while 6 is saved.
		if (version > localVersion.version)
		{
			localVersion.version = version;

			HpLocalDataManager.SaveUserClass<HpLocalDataAssetVersion>(localVersion, this.mbrLocalFileKeyName);
		}
	}

	/// <summary>
	/// バージョンを取得する
	/// </summary>
	/// <returns></returns>
	public uint GetVersion()
	{
		var version = this.GetLocalDataAssetVersion();
		return version.version;
	}

	/// <summary>
	/// Baseurlを保存する
	/// </summary>
	/// <param name="baseUrl"></param>
	public void SetBaseUrl(string baseUrl)
	{
		var version = this.GetLocalDataAssetVersion();

		// Saves only when the URL actually changes.
		if (version.baseUrl != baseUrl)
		{
			version.baseUrl = baseUrl;

			HpLocalDataManager.SaveUserClass<HpLocalDataAssetVersion>(version, this.GetLocalFileKeyName());
		}
	}

	/// <summary>
	/// ベースURLを取得する
	/// </summary>
	/// <returns></returns>
	public string GetBaseURL()
	{
		var version = this.GetLocalDataAssetVersion();

		return version.baseUrl;
	}


	/// <summary>
	/// ファイル名を取得する
	/// </summary>
	/// <returns></returns>
	public string GetLocalFileKeyName()
	{
		return mbrLocalFileKeyName;
	}

	/// <summary>
	/// ファイルのベースパスを取得する
	/// </summary>
	/// <returns></returns>
	public string GetFileBasePath()
	{
		return mbrFileBasePath;
	}

	/// <summary>
	/// TMPパスを取得する
	/// </summary>
	/// <returns></returns>
	public string GetTmpPath()
	{
		// With base "Data/" this gives "Data/_TMP/"; with base "Data" it gives "Data_TMP/".
		return mbrFileBasePath + c_SUFFIX_TMP_PATH;
	}

	/// <summary>
	/// バージョン管理用のパスを取得する
	/// </summary>
	/// <returns></returns>
	public string GetVersionPath()
	{
		return mbrFileBasePath + c_SUFFIX_VERSION_PATH;
	}

	/// <summary>
	/// アセットバージョンを更新するか
	/// </summary>
	/// <param name="serverVersion"></param>
	/// <returns></returns>
	public bool IsNeedUpdatingAssets(uint serverVersion)
	{
		var version = GetLocalDataAssetVersion();

		// Only a strictly newer server version needs an update; an equal one doesn't.
		return serverVersion > version.version;
	}

	/// <summary>
	/// チェックサムラーの取得
	/// </summary>
	/// <returns></returns>
	public List<HpAssetCheckSum> GetAssetCheckSums()
	{
		// Returns the stored list itself, so items the caller adds or removes change the checksums
		// kept here.
		return mbrAssetCheckSums;
	}

	/// <summary>
	/// チェックサムの削除
	/// </summary>
	public void ClearAssetCheckSums()
	{
		mbrAssetCheckSums.Clear();
	}

	/// <summary>
	/// IsExistsAssetCheckSums
	/// </summary>
	/// <returns></returns>
	public bool IsExistsAssetCheckSums()
	{
		if (mbrAssetCheckSums != null && mbrAssetCheckSums.Count > 0)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// ダウンロード
	/// </summary>
	/// <param name="url"></param>
	/// <param name="cbDownloadended"></param>
	public void BeginDownload(string url, System.Action<HpAssetMetaDataBase, byte[]> cbDownloadended)
	{
		// Both flags are reset before the request, so IsUpdateFinished reads false until a
		// subclass hook sets it again.
		isDownloadFinished = false;
		isUpdateFinished = false;

		HpAPIManager.Download(url,
			(byte[] bytes) =>
			{
				// The flag is set before the callback, so the handler already sees
				// IsDownloadFinished as true. Passing this lets one handler serve several metadata
				// objects.
				isDownloadFinished = true;
				cbDownloadended(this, bytes);
			}
		);
	}

	/// <summary>
	/// ダウンロードが成功した時か確認する
	/// </summary>
	/// <returns></returns>
	public bool IsDownloadFinished()
	{
		return isDownloadFinished;
	}

	/// <summary>
	/// 削除処理をする
	/// </summary>
	/// <param name="assetInfo"></param>
	public abstract void OnAssetDeleted(HpClientAssetInfo assetInfo);

	public abstract void OnUpdateEnded(string key);

	/// <summary>
	/// ゲーム起動前のアップデートが終了しているか
	/// 
	/// Assetバンドルが必要なものは全てダウンロードされた状態にならなければならない
	/// </summary>
	/// <returns></returns>
	public abstract bool IsUpdateFinished();
}

/// <summary>
/// 通常のアセット管理
/// </summary>
public class HpAssetMetaData : HpAssetMetaDataBase
{
	public HpAssetMetaData(string keyName, string fileBasePath) : base(keyName, fileBasePath) { }

	public override void OnAssetDeleted(HpClientAssetInfo assetInfo)
	{
		// Any deleted asset marks the update as not finished.
		isUpdateFinished = false;
	}

	public override void OnUpdateEnded(string key)
	{
		isUpdateFinished = true;
	}

	public override bool IsUpdateFinished()
	{
		return isUpdateFinished;
	}
}

/// <summary>
/// マスター情報を管理する
/// </summary>
public class HpMasterMetaData : HpAssetMetaDataBase
{
	public HpMasterMetaData(string keyName, string fileBasePath) : base(keyName, fileBasePath) { }

	public override void OnAssetDeleted(HpClientAssetInfo assetInfo)
	{
		// The file name without its extension is matched against the table-name values, and only
		// the first matching table is cleared.
		var name = Path.GetFileNameWithoutExtension(assetInfo.name);

		var masterTypeArray = HpDef.s_MASTER_TABLENAME.Where(pair => pair.Value == name).Select(pair => pair.Key).ToList();
		// No match means the file is not a known master table, so nothing is cleared.
		if (masterTypeArray.Count <= 0)
		{
			return;
		}

		var masterType = masterTypeArray.First();

		HpMasterManager.ClearMasterData(masterType);
	}

	public override void OnUpdateEnded(string key)
	{
		//有効になったアセットバンドルのパスを取得しなおす。
		//Manifestファイルの保存とか
		HpAssetDownloadManager.ReqAssetsInBulk<HpMasterMetaData>(key,
			(string[] list) =>
			{
				// The update counts as finished only after the bulk request returns; the returned
				// list isn't used.
				isUpdateFinished = true;
			}
		);
	}

	public override bool IsUpdateFinished()
	{
		return isUpdateFinished;
	}
}

/// <summary>
/// AssetBundle情報を管理する
/// </summary>
public class HpAssetBundleMetaData : HpAssetMetaDataBase
{
	public HpAssetBundleMetaData(string keyName, string fileBasePath) : base(keyName, fileBasePath) { }


	public override void OnAssetDeleted(HpClientAssetInfo assetInfo)
	{
		// A deleted bundle marks the update as not finished.
		isUpdateFinished = false;

	}

	public override void OnUpdateEnded(string key)
	{
		// The flag is set for every key, but only "Resources" also resets the live asset resolver.
		isUpdateFinished = true;

		if (key == "Resources")
		{
			//有効になったアセットバンドルのパスを取得しなおす。
			//Manifestファイルの保存とか
			HpAssetBundleManager.ResetLiveAssetResolver();
		}
	}

	public override bool IsUpdateFinished()
	{
		return isUpdateFinished;
	}
}
