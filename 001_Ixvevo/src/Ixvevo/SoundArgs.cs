namespace Ixvevo
{
	/// <summary>
	/// What a script asks the audio callback to play.
	/// </summary>
	public class SoundArgs
	{
		public string pSoundPath = string.Empty;
		public CommonDef.eSOUNDTYPE eSoundType = CommonDef.eSOUNDTYPE.SE;
		public bool bIsLoop = false;
		public bool bUseCsv = false;
		public float fFadeTime = 0f;
	}
}
