using UnityEngine;

namespace Ixvevo
{
	/// <summary>
	/// An asset handed to the story player from outside (the scene's asset bundle), found by the
	/// script through its name: a picture, a font, a prefab, a CSV table or raw bytes (an included
	/// script).
	/// </summary>
	public class ExternalData
	{
		public enum eDATATYPE
		{
			SPRITE,
			FONT,
			PREFAB,
			CSV,
			BINARY,
		}

		public string name = string.Empty;
		public eDATATYPE dataType;
		public Sprite sprite;
		public Font font;
		public GameObject prefab;
		public csvPack csv;
		public byte[] dataBin;

		private ExternalData(string pName, eDATATYPE eType)
		{
			name = pName;
			dataType = eType;
		}

		public static ExternalData CreateTextureSprite(string pName, Sprite pSprite)
		{
			ExternalData data = new ExternalData(pName, eDATATYPE.SPRITE);
			data.sprite = pSprite;
			return data;
		}

		public static ExternalData CreateFont(string pName, Font pFont)
		{
			ExternalData data = new ExternalData(pName, eDATATYPE.FONT);
			data.font = pFont;
			return data;
		}

		public static ExternalData CreatePrefab(string pName, GameObject pPrefab)
		{
			ExternalData data = new ExternalData(pName, eDATATYPE.PREFAB);
			data.prefab = pPrefab;
			return data;
		}

		public static ExternalData CreateCSV(string pName, csvPack pCsv)
		{
			ExternalData data = new ExternalData(pName, eDATATYPE.CSV);
			data.csv = pCsv;
			return data;
		}

		public static ExternalData CreateBinary(string pName, byte[] pData)
		{
			ExternalData data = new ExternalData(pName, eDATATYPE.BINARY);
			data.dataBin = pData;
			return data;
		}
	}
}
