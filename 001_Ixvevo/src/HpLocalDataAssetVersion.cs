/*
 * Serializable record holding a stored asset version number and base URL.
 */
using UnityEngine;

[System.Serializable]
public class HpLocalDataAssetVersion
{
	public uint version = 0;
	public string baseUrl = string.Empty;
}
