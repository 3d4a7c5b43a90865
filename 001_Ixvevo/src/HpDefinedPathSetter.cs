/*
 * Fills the static path fields of HpDef from Unity's persistent data folder and data folder,
 * either when this component wakes or whenever SetPaths is called directly. Every path is built by
 * plain string concatenation. Many are built from another HpDef path assigned a few lines earlier
 * in the same call, so the order of the assignments matters. Until SetPaths has run, the fields it
 * writes keep whatever value they had before.
 */
using UnityEngine;

/// <summary>
/// パスを定義型に格納し置く
/// </summary>
public class HpDefinedPathSetter : MonoBehaviour
{
	#region 各所　定義ファイル用
	public static string s_PERSISTENT_DATA_PATH = null;
	public static string s_DATA_PATH;
	#endregion

	private void Awake()
	{
		SetPaths();
	}

	public static void SetPaths()
	{
		s_PERSISTENT_DATA_PATH = Application.persistentDataPath;
		s_DATA_PATH = Application.dataPath;

		HpDef.s_PATH_MASTERDATA = s_PERSISTENT_DATA_PATH + "/Master/csts";
		HpDef.s_PATH_MASTERVERSION = HpDef.s_PATH_MASTERDATA + "/_ver.txt";

		HpDef.s_PATH_ASSETBUNDLE = s_PERSISTENT_DATA_PATH + "/AssetBundles";
		HpDef.s_PATH_ASSETAUDIO = s_PERSISTENT_DATA_PATH + "/Assets/Audio";
		// Built from s_PATH_ASSETBUNDLE, so it must stay below that assignment; with persistent
		// folder P this gives P/AssetBundles/Charageki.
		HpDef.s_PATH_ASSETCHARAGEKI = HpDef.s_PATH_ASSETBUNDLE + "/Charageki";

		HpDef.s_PATH_SPRITE = s_PERSISTENT_DATA_PATH + "/Temp";

		// These three end with a slash, unlike the other paths here, so callers append a bare name
		// to them.
		HpDef.s_ASSETS_CST_FILE_PATH = s_PERSISTENT_DATA_PATH + "/Assets/";
		HpDef.s_ASSET_BUNDLES_CST_FILE_PATH = s_PERSISTENT_DATA_PATH + "/AssetBundles/";
		HpDef.s_MASTERS_CST_FILE_PATH = s_PERSISTENT_DATA_PATH + "/Master/";

		HpDef.s_PATH_ASSETLIVE = HpDef.s_PATH_ASSETBUNDLE + "/Resources/Live";
		HpDef.s_PATH_ASSETLIVE_CHARA = HpDef.s_PATH_ASSETLIVE + "/Chara";
		HpDef.s_PATH_ASSETLIVE_DATAEX = HpDef.s_PATH_ASSETLIVE + "/DataEx";
		HpDef.s_PATH_ASSETLIVE_PERFORMANCE = HpDef.s_PATH_ASSETLIVE + "/Performance";
		HpDef.s_PATH_ASSETLIVE_DATA = HpDef.s_PATH_ASSETLIVE + "/Data";
		HpDef.s_PATH_ASSETLIVE_STAGE = HpDef.s_PATH_ASSETLIVE + "/Stage";
		HpDef.s_PATH_ASSETLIVE_STAGEDECO = HpDef.s_PATH_ASSETLIVE + "/StageDeco";
		HpDef.s_PATH_ASSETLIVE_OUTRO = HpDef.s_PATH_ASSETLIVE + "/Outro";
		HpDef.s_PATH_ASSETLIVE_KIZUNA = HpDef.s_PATH_ASSETLIVE + "/Kizuna";
		HpDef.s_PATH_ASSETLIVE_KIZUNA_SERIF = HpDef.s_PATH_ASSETLIVE_KIZUNA + "/Serif";

		HpDef.s_PATH_ASSETLIVE_OPTIONAL = HpDef.s_PATH_ASSETLIVE + "/Optional";

		HpDef.s_PATH_ASSETLIVE2D = HpDef.s_PATH_ASSETBUNDLE + "/Resources/LiveVer2D";
		HpDef.s_PATH_ASSETLIVE2D_CHARA = HpDef.s_PATH_ASSETLIVE2D + "/Chara";
		HpDef.s_PATH_ASSETLIVE2D_DATA = HpDef.s_PATH_ASSETLIVE2D + "/Data";
		HpDef.s_PATH_ASSETLIVE2D_STAGE = HpDef.s_PATH_ASSETLIVE2D + "/Stage";
		HpDef.s_PATH_ASSETLIVE2D_STAGE_DECO = HpDef.s_PATH_ASSETLIVE2D + "/StageDeco";

		// This is the only path taken from the data folder rather than the persistent one.
		HpDef.s_RESOURCE_DATA = s_DATA_PATH + "/HYAKUPRO/Resources";
	}
}
