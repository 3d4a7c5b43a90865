/*
 * Shows one line of lyrics with ruby text above its parts, using a fixed pool of cloned UI Text
 * pairs. Awake picks font sizes from the screen aspect and builds the pool from two hidden
 * templates. SetString then parses the markup into lyric/ruby pairs, fills the pool in order and
 * lays the segments out centred around x = 0. The pool must exist before SetString runs, because
 * SetString indexes both lists up to sMaxSize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OlLyricsRubyPair 
{
	public string pRuby;
	public string pLyrics;
};

public class OlLyricsTextSet : MonoBehaviour {
	public Text pTextRubySrc;
	public Text pTextLyricsSrc;
	public int sMaxSize = 20;
	public float fAddWidth = 3.0f;

	/// <summary>
	/// The two lists are parallel: slot i of each holds the lyric segment and the ruby drawn above
	/// it.
	/// </summary>
	private List<Text> pTextRubyList = new List<Text>();
	private List<Text> pTextLyricsList = new List<Text>();
	private string pStringCache = string.Empty;

	/// <summary>
	/// Width thresholds, checked in order against the screen width scaled to the design height;
	/// pLFS and pRFS have one more entry, used when no threshold is exceeded.
	/// </summary>
	private float[] pSW      = { 1020.875f, 1062.625f, 1104.375f, 1146.125f, 1187.875f, 1229.625f, 1271.375f, 1313.125f };
	private int[]   pLFS     = {         32,         33,         34,         35,         36,         37,         38,         39,         40 };
	private int[]   pRFS     = {         18,         19,         20,         21,         22,         23,         24,         25,         26 };
	private const float c_fDesignHeight = 750.0f;

	public void Awake() {
		// Example: a 1024x768 screen gives 750*1024/768 = 1000, below the first threshold, so the
		// sizes are 32 and 18; at 1334x750 the value is 1334, above every threshold, so the last
		// sizes, 40 and 26, are kept.
		float WidthScale = c_fDesignHeight * (Screen.width) / ( Screen.height );
		int FontSizeL = pLFS[pLFS.Length-1];
		int FontSizeR = pRFS[pRFS.Length-1];

		for(int i = 0;i < pSW.Length; ++i) { if(WidthScale < pSW[i]) { FontSizeL = pLFS[i];FontSizeR = pRFS[i];break; } }

		for( int i = 0; i < sMaxSize; ++i ) {
			Text pTextRubysrc = GameObject.Instantiate(pTextRubySrc) as Text;
			Text pTextLyricssrc = GameObject.Instantiate(pTextLyricsSrc) as Text;
			pTextRubysrc.fontSize = FontSizeR;
			pTextLyricssrc.fontSize = FontSizeL;
			pTextRubysrc.text = string.Empty;
			pTextLyricssrc.text = string.Empty;
			pTextRubysrc.name = "TextRuby" + i;
			pTextLyricssrc.name = "TextLyrics" + i;
			pTextRubysrc.transform.SetParent(transform);
			pTextLyricssrc.transform.SetParent(transform);
			// The clones copy the template's local scale and position after reparenting, so every
			// slot starts where the template sits.
			pTextRubysrc.transform.localScale = pTextRubySrc.transform.localScale;
			pTextLyricssrc.transform.localScale = pTextLyricsSrc.transform.localScale;
			pTextRubysrc.transform.localPosition = pTextRubySrc.transform.localPosition;
			pTextLyricssrc.transform.localPosition = pTextLyricsSrc.transform.localPosition;

			pTextRubyList.Add(pTextRubysrc);
			pTextLyricsList.Add(pTextLyricssrc);
		}

		// The templates are hidden so that only the clones show.
		pTextRubySrc.gameObject.SetActive(false);
		pTextLyricsSrc.gameObject.SetActive(false);
	}

	public void OnDestroy() {
	}

	// Use this for initialization
	void Start () {
		_ErrorCheck();
	}

	// Update is called once per frame
	void Update () {

	}

	void _ErrorCheck() {
	}

	public void SetString( string pStr )
	{
		// The same string as last time skips the parse and layout; the cache is updated only at
		// the end.
		if( pStringCache.CompareTo(pStr) == 0 )
			return;

		List<OlLyricsRubyPair> pStrSeparated = new List<OlLyricsRubyPair>();
		// Markup is "text<lyric,ruby>text". For example "a<b,c>d" splits into "a" and "b,c>d",
		// giving the pairs (a, none), (b, c) and (d, none).
		string[] strCopy = pStr.Split('<');
		foreach( string str in strCopy )
		{
			string[] strRuby = str.Split('>');
			if( strRuby.Length <= 1 ) {
				OlLyricsRubyPair data = new OlLyricsRubyPair();
				data.pLyrics = str;
				data.pRuby = string.Empty;
				pStrSeparated.Add(data);
			} else {
				string [] strOut = strRuby[0].Split(',');
				OlLyricsRubyPair data0 = new OlLyricsRubyPair();
				data0.pLyrics = strOut[0];
				data0.pRuby   = strOut[1];
				pStrSeparated.Add(data0);

				OlLyricsRubyPair data1 = new OlLyricsRubyPair();
				data1.pLyrics = strRuby[1];
				data1.pRuby = string.Empty;
				pStrSeparated.Add(data1);
			}
		}

		float TotalWidth = 0.0f;
		// Pairs beyond sMaxSize are dropped, and unused slots are cleared so that text from a
		// longer previous line does not remain.
		for( int i = 0; i < sMaxSize; ++i ) {
			if ( i < pStrSeparated.Count ) {
				pTextLyricsList[i].text = pStrSeparated[i].pLyrics;
				pTextRubyList[i].text = pStrSeparated[i].pRuby;
				TotalWidth += pTextLyricsList[i].preferredWidth + fAddWidth;
			} else {
				pTextLyricsList[i].text = string.Empty;
				pTextRubyList[i].text = string.Empty;
			}
		}

		// Half the total width, negated, is the left edge, so the segments placed one after
		// another are centred on x = 0.
		TotalWidth /= -2.0f;
		for( int i = 0; i < sMaxSize; ++i ) {
			{
				Vector3 pos = pTextLyricsList[i].transform.localPosition;
				pos.x = TotalWidth;
				pTextLyricsList[i].transform.localPosition = pos;
				TotalWidth += (pTextLyricsList[i].preferredWidth + fAddWidth);
			}
			{
				Vector3 pos = pTextRubyList[i].transform.localPosition;
				// The ruby is moved to the midpoint of its lyric segment's span, which is the
				// segment's x plus half of its width and padding.
				pos.x = pTextLyricsList[i].transform.localPosition.x + ((pTextLyricsList[i].preferredWidth + fAddWidth) / 2.0f);
				pTextRubyList[i].transform.localPosition = pos;
			}
		}

		pStringCache = pStr;
	}
}
