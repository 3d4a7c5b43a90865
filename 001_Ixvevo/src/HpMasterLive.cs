/// <summary>
/// Live stage master row holding a song id, a stage decoration id, a 3D asset path, a 2D asset path
/// and five separate character position values. ToString calls ToString on every field, so
/// assetPath and asset2dPath must be non-null when it runs.
/// </summary>
public class HpMasterLive : HpMasterData
{

	public int songId;
	public int stageDecoId;
	public string assetPath;
	public string asset2dPath;
	public int characterPosition1;
	public int characterPosition2;
	public int characterPosition3;
	public int characterPosition4;
	public int characterPosition5;


	public override string ToString()
	{
		string str = "[HpMasterLive]";

		str += "songId=" + songId.ToString() + ", ";
		str += "stageDecoId=" + stageDecoId.ToString() + ", ";
		str += "assetPath=" + assetPath.ToString() + ", ";
		str += "asset2dPath=" + asset2dPath.ToString() + ", ";
		str += "characterPosition1=" + characterPosition1.ToString() + ", ";
		str += "characterPosition2=" + characterPosition2.ToString() + ", ";
		str += "characterPosition3=" + characterPosition3.ToString() + ", ";
		str += "characterPosition4=" + characterPosition4.ToString() + ", ";
		str += "characterPosition5=" + characterPosition5.ToString();

		return str;
	}
}
