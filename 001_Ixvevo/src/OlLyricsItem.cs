/*
 * One lyric line with the time span it is shown for; Copy returns a separate object with the same
 * three values.
 */
using System;
using UnityEngine;

[System.Serializable]
public class OlLyricsItem {
	public float showFrom =  0.0f;
	public float showTo = 0.0f;
	public string lyricLine = string.Empty;

	public OlLyricsItem Copy() {
		return new OlLyricsItem() { lyricLine = this.lyricLine, showFrom = this.showFrom, showTo = this.showTo }; 
	}
}
