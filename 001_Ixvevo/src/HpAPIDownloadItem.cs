/*
 * Holds one download's state: finish flag, completion callback, received bytes, status, error and
 * timeout counter.
 */
using System;

public class HpAPIDownloadItem
{
	public bool isDownloadFinished;
	public Action<byte[]> cbOnFinishDownload;
	public byte[] downloadedData;
	public int statusCode;
	public string error;
	public float timeOutCounter;
	public HpWebSingle webSingle;
}
