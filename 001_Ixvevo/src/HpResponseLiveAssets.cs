/*
 * Live asset response holding a base URL, a list of asset entries and a text image URL. ToString
 * prints all three for inspection.
 */
using UnityEngine;
using System.Collections.Generic;

public class HpResponseLiveAssets {


	public	string			baseUrl = string.Empty;
	public	List<string>	assets = new List<string>();
	public	string			kizunaTextImageUrl = string.Empty;

	public override string ToString ()
	{
		string str = string.Empty;
		str += "baseUrl : " + this.baseUrl + "\n" ;
		str += "assets : " + "\n" ;
		// Each asset gets its own tab-indented line, and a dashed separator comes before the image
		// URL.
		for (int i = 0; i < this.assets.Count; i++) {
			str += "\t" + this.assets[i] + "\n" ;
		}
		
		str += "---------------------------------------------------" + "\n" ;
		str += "kizunaTextImageUrl : " + this.kizunaTextImageUrl + "\n";

		return str;
	}

}
