/*
 * Keeps a table of localized messages keyed by code, loaded from a JSON text resource for one
 * language and served through static lookups on a single scene instance. Awake registers the
 * instance and loads the Japanese table. GetMessage reloads the table when it is empty. Setting
 * the reloadDictionary flag in the inspector forces a reload on the next Update, in edit mode as
 * well as play mode. Each message carries its text and an optional font size.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Matches the JSON root: HpJson.Decode writes into this object, and its items list is then turned
/// into the lookup table.
/// </summary>
[System.Serializable]
public class HpLocalizeMessageData {
	public List<HpLocalizeMessage>	items = new List<HpLocalizeMessage>();
}

[System.Serializable]
public class HpLocalizeMessage {
	[HideInInspector]
	public string	code = string.Empty; // ローカライズファイルの文言はキーがあるためHideする
	public string	message = string.Empty;
	/// <summary>
	/// Zero or less means no override; the text components apply it only when positive, so the
	/// default -1 keeps the component's own size.
	/// </summary>
	public int		fontSize	  = -1;

	public HpLocalizeMessage() {}

	/// <summary>
	/// Copies field by field, so edits to the copy leave the table entry unchanged.
	/// </summary>
	public HpLocalizeMessage Clone() {
		return new HpLocalizeMessage() {
			code = code,
			message = message,
			fontSize = fontSize,
		};
	}

	/// <summary>
	/// Substring match over the code, the message and the font size as text; for example "24"
	/// matches a message whose fontSize is 24, and "-1" also matches entries left at the default
	/// size.
	/// </summary>
	public bool ContainsWord(string pWord) {
		return 
			this.code.Contains(pWord) || 
			this.message.Contains(pWord) || 
			this.fontSize.ToString().Contains(pWord);
	}
}


/// <summary>
/// Edit mode runs Awake and Update in the editor too, so the table loads and the reload toggle
/// works without entering play mode.
/// </summary>
[ExecuteInEditMode()]
public class HpLocalizeManager : MonoBehaviour {
	/// <summary>
	/// Inspector toggle: when set, the next Update reloads the Japanese table and clears the flag.
	/// </summary>
	[SerializeField]
	private bool				reloadDictionary;

	/// <summary>
	/// Replaced as a whole by RefreshDictionary rather than edited entry by entry.
	/// </summary>
	private Dictionary<string, HpLocalizeMessage>	mbrLocalizeDatas = new Dictionary<string, HpLocalizeMessage>();

	//===============================================
	//
	//		Property
	//
	//===============================================
	static private HpLocalizeManager I = null;

	//===============================================
	//
	//		Capsule Method
	//
	//===============================================
	public void Awake() {
		// Static lookups go through this instance; before Awake or after OnDestroy, GetMessage
		// returns null.
		I = this;

		// ローカライズ用のメッセージのロード
		RefreshDictionary(HpDef.eLANGUAGE.JA);
	}

	public void OnDestroy() {
		I = null;
	}

	public void Update() {
		// Cleared before reloading, so one toggle gives exactly one reload.
		if( reloadDictionary ) {
			reloadDictionary = false;
			RefreshDictionary(HpDef.eLANGUAGE.JA);
		}
	}

	//===============================================
	//
	//		Public Method
	//
	//===============================================
	static private TextAsset LoadLocalizeAsset(string pAssetName) {
		TextAsset					asset = HpResourceManager.LoadResource<TextAsset>(pAssetName);
		return						asset;
	}

	/// <summary>
	/// ローカライズ文章を取得
	/// </summary>
	static public HpLocalizeMessage GetMessage(string localizationCode) {
		if (I == null) {
			return null; // 静的クラスを参照しているクラス初期化時に、静的の初期化が完了していない事象。
		}

		// An empty table is reloaded on demand, so lookups still succeed if a query arrives with
		// nothing loaded.
		if (I.mbrLocalizeDatas.Count <= 0) {
			RefreshDictionary(HpDef.eLANGUAGE.JA);
		}

		// An empty or unknown code gives null rather than an exception.
		if (string.IsNullOrEmpty(localizationCode) || I.mbrLocalizeDatas.ContainsKey(localizationCode) == false) { 
			return null;
		}

		return I.mbrLocalizeDatas[localizationCode];
	}

	static public string[] GetMessageCodes() {
		return I.mbrLocalizeDatas.Keys.ToArray();
	}

	//===============================================
	//
	//		Local Method
	//
	//===============================================
	static public Dictionary<string, HpLocalizeMessage> GetLocalizeDatas() {
		// Returns the live table, not a copy, so changes made through it show up in GetMessage.
		return I.mbrLocalizeDatas;
	}

	static public Dictionary<string, HpLocalizeMessage> LoadAndParseLocalizeFile(HpDef.eLANGUAGE eLang = HpDef.eLANGUAGE.JA) {
		HpLocalizeMessageData			data = new HpLocalizeMessageData();

		// The resource path comes from the lowercased enum name; for example JA gives
		// Localize/localize_ja.
		string						sLanguage = eLang.ToString().ToLower();
		TextAsset					asset = LoadLocalizeAsset("Localize/localize_"+sLanguage);

		HpJson.Decode(asset.text, data);
		// ToDictionary throws ArgumentException if two items share a code, and
		// ArgumentNullException if a code is null.
		return data.items.ToDictionary(pItem => pItem.code, pItem => pItem);
	}

	static public void RefreshDictionary(HpDef.eLANGUAGE eLang = HpDef.eLANGUAGE.JA) {
		// Needs the instance to exist; the new table replaces the old one in a single assignment.
		I.mbrLocalizeDatas = LoadAndParseLocalizeFile(eLang);
	}
}
