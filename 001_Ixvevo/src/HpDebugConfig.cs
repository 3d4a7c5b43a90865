/*
 * Saves debug settings as JSON in a text file under the persistent data path and reads them back.
 * LoadConfig first writes a default file when none exists, then decodes the file into a freshly
 * constructed instance.
 */
using System.IO;


[System.Serializable]
public class HpDebugConfig {
	public bool autoPlay;
	public OlDef.eSPEC_MODE specMode;
	public OrDef.eNOTE_VISUAL_TYPE noteMode;
	public int delay;
	public bool enable3D = true;
	public bool rhythmEffectFlg = true;
	public bool rhythmSeFlg = true;
	public bool rhythmVoiceFlg = true;

	public static string s_CONFIG_FILE_PATH = null;

	public static void SaveConfig ( HpDebugConfig config ) {
		HpDebugConfig.SetPath();
		string lJsonString = HpJson.Encode ( config );
		File.WriteAllText( s_CONFIG_FILE_PATH , lJsonString );
	}

	public static HpDebugConfig LoadConfig () {
		HpDebugConfig.SetPath();
		HpDebugConfig lConfig = new HpDebugConfig();

		// configデータが無い場合は生成
		if ( !File.Exists ( s_CONFIG_FILE_PATH ) ) {
			HpDebugConfig.SaveConfig( lConfig );
		}

		// 読み込み
		string lReadStr = File.ReadAllText ( s_CONFIG_FILE_PATH );
		HpJson.Decode( lReadStr , lConfig );

		return lConfig;
	}

	private static void SetPath()
	{
		// The path is built once and cached. A non-empty path already stored in the static field
		// is kept as is.
		if ( string.IsNullOrEmpty(s_CONFIG_FILE_PATH) )
		{
			s_CONFIG_FILE_PATH = HpDefinedPathSetter.s_PERSISTENT_DATA_PATH + "/debug_config.txt";
		}
	}
}
