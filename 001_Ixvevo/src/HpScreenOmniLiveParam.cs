/// <summary>
/// Plain data holder for starting a live: chosen song, deck and difficulty, initial score and
/// fever, related ids, motivation and kizuna data, live type and a quit callback.
/// </summary>
public class HpScreenOmniLiveParam
{
	public OrDef.eDIFFICULTY eLiveDifficulty;

	public int sInitialScore;

	public int sInitialFever;

	public int sMasterLiveId;

	public int sEventId;

	public HpMasterSong pCurrentSong;

	public HpUserDeck pUserDeck;

	public System.Collections.Generic.Dictionary<int, float> pMotivationDict = new System.Collections.Generic.Dictionary<int, float>();

	public System.Collections.Generic.List<HpUserKizuna> pUserKizunaList = new System.Collections.Generic.List<HpUserKizuna>();

	public HpDef.eLIVE_TYPE eLiveType;

	public System.Action cbOnLiveQuit;
}
