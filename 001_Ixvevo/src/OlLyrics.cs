/*
 * Holds a list of timed lyric lines as a Unity ScriptableObject asset.
 */
using System.Collections.Generic;
using UnityEngine;

public class OlLyrics : ScriptableObject
{
	public List<OlLyricsItem> theLyrics = new List<OlLyricsItem>();
}
