/*
 * Wraps Unity's in-memory AssetBundle loading. Each path overload returns null when the file does
 * not exist; otherwise it reads the whole file into a byte array and passes it to the matching
 * byte-array overload, synchronous or asynchronous.
 */
using UnityEngine;

public class HpAssetBundle
{
	public static AssetBundle LoadAssetBundle(string pFullPath)
	{
		if(!System.IO.File.Exists(pFullPath)) return null;

		byte[] loadedData = System.IO.File.ReadAllBytes(pFullPath);
		return LoadAssetBundle(loadedData);
	}

	public static AssetBundle LoadAssetBundle(byte[] pData)
	{
		AssetBundle newAssetBundle = AssetBundle.LoadFromMemory(pData);

		return newAssetBundle;
	}

	public static AssetBundleCreateRequest LoadAssetBundleAsync(string pFullPath)
	{
		if(!System.IO.File.Exists(pFullPath)) return null;

		byte[] loadedData = System.IO.File.ReadAllBytes(pFullPath);
		return LoadAssetBundleAsync(loadedData);
	}

	public static AssetBundleCreateRequest LoadAssetBundleAsync(byte[] pData)
	{
		AssetBundleCreateRequest newAssetBundle = AssetBundle.LoadFromMemoryAsync(pData);

		return newAssetBundle;
	}
}
