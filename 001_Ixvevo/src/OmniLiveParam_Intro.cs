/*
 * Holds the font override and song title, description and producer text.
 */
using UnityEngine;

public class OmniLiveParam_Intro
{
	public Font pFontOverride;

	public string pSongTitle = string.Empty;

	public string pSongDesc = string.Empty;

	public string pProducer = string.Empty;
}
