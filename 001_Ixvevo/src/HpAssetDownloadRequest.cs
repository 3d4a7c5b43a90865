using System;

/// <summary>
/// アセットダウンロードのリクエスト.
/// </summary>
public interface HpAssetDownloadRequest
{
	/// <summary>
	/// ダウンロードを開始する. pOnDownloadFinished receives the downloaded paths.
	/// </summary>
	void StartDownload(Action<string[]> pOnDownloadFinished);

	/// <summary>
	/// リクエストアセットの総ファイルサイズ.
	/// </summary>
	int ComputeTotalFileSize();
}
