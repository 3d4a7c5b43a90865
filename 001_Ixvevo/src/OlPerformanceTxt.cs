/*
 * Reads a cut-in description from UTF-8 text, one value per line, into public fields. The first
 * nine lines hold fixed settings, the tenth holds the object count, and the next count lines each
 * describe one object. The four lines after those hold the audio file path and the camera offset
 * settings. posBegin shifts with the count so those last four lines are matched after the object
 * block. Import(string) reads a file and hands its bytes to Import(byte[]).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// パフォーマンス(カットイン)情報のテキストファイルIO
/// </summary>
public class OlPerformanceTxt
{
	public	bool		bHideStagesEtc				= false;
	public	bool		bHideOtherCharas			= false;
	public	float		fDuration					= 0f;
	public	float		fCamPers					= OlDef.s_CAMERAPERS;

	public	string		pPath_CamPrefab				= string.Empty;
	public	string		pPath_2dPrefab				= string.Empty;
	public	string		pPath_2dTexForBg			= string.Empty;
	/// <summary>
	/// pPaths_ObjPrefab, pPaths_ObjMotion and pPaths_FacialAnimClip each get one entry per object
	/// line, in file order, with an empty string wherever the text says "null".
	/// </summary>
	public	List<string>	pPaths_ObjPrefab		= new List<string>();
	public	List<string>	pPaths_ObjMotion		= new List<string>();
	public	List<string>	pPaths_FacialAnimClip	= new List<string>();
	public	string		pPath_AcbFile				= string.Empty;
	public	string		pName_BoneCam				= string.Empty;
	public	string		pName_BoneFacial			= string.Empty;
	public	bool		bCamOffsetEnable			= false;
	public	int			sCamOffsetObjId				= 0;
	public	float		fCamOffsetHeightScale		= 1f;


	public OlPerformanceTxt()
	{

	}

	private static string _GetAssetPath(UnityEngine.Object pObj)
	{
		string path = string.Empty;
		return path;
	}

	private void _SetInEditor(List<GameObject> pObjPrefabs, List<AnimationClip> pFacialClips, GameObject pCamPrefab, GameObject p2dPrefab, Texture2D p2dTexForBg, bool bHideStage, bool bHideOtherChara, float fDuration, float fCameraPers, string pCameraBoneName, string pFacialBoneName, TextAsset pAcbFile, bool bCamOffsetOn, int sCamOffsetObjID, float fCamOffsetHeight)
	{
	}

	public static void Export(string pOutPath, List<GameObject> pObjPrefabs, List<AnimationClip> pFacialClips, GameObject pCamPrefab, GameObject p2dPrefab, Texture2D p2dTexForBg, bool bHideStage, bool bHideOtherChara, float fDuration, float fCameraPers, string pCameraBoneName, string pFacialBoneName, TextAsset pAcbFile, bool bCamOffsetOn, int sCamOffsetObjID, float fCamOffsetHeight)
	{
	}

	/// <summary>
	/// バイト列からの情報取得
	/// </summary>
	/// <param name="pBytes"></param>
	/// <returns></returns>
	public static OlPerformanceTxt Import(byte[] pBytes)
	{
		string text		= Encoding.UTF8.GetString(pBytes);
		StringReader sr	= new StringReader(text);
		string line		= sr.ReadLine();

		OlPerformanceTxt perfTxt = new OlPerformanceTxt();

		int pos			= 0;
		int paraNum		= 0;
		bool isArray	= false;
		// Becomes 9 plus the object count, e.g. 11 for two objects, so the audio path is expected
		// at zero-based position 12.
		int posBegin	= 9;
		while (line != null)
		{
			if (pos == 0)
			{
				// Convert.ToBoolean accepts "True" or "False" in any letter case and throws on
				// other text.
				perfTxt.bHideStagesEtc = Convert.ToBoolean(line);
			}
			else if (pos == 1)
			{
				perfTxt.bHideOtherCharas = Convert.ToBoolean(line);
			}
			else if (pos == 2)
			{
				// Invariant culture means the decimal separator is always a dot.
				perfTxt.fDuration = Convert.ToSingle(line, CultureInfo.InvariantCulture);
			}
			else if (pos == 3)
			{
				perfTxt.fCamPers = Convert.ToSingle(line, CultureInfo.InvariantCulture);
			}
			else if (pos == 4)
			{
				perfTxt.pPath_CamPrefab = line;
			}
			else if (pos == 5)
			{
				// "null" in any letter case means no 2D prefab.
				perfTxt.pPath_2dPrefab = (line.ToLower() != "null") ? line : string.Empty;
			}
			else if (pos == 6)
			{
				perfTxt.pPath_2dTexForBg = (line.ToLower() != "null") ? line : string.Empty;
			}
			else if (pos == 7)
			{
				perfTxt.pName_BoneCam = line;
			}
			else if (pos == 8)
			{
				perfTxt.pName_BoneFacial = line;
			}
			else if (pos == 9)
			{
				paraNum = Convert.ToInt32(line);
				isArray = true;
				posBegin = 9 + paraNum;
			}
			else if (isArray)
			{
				// Reached on the line after the count. The inner loop reads the remaining object
				// lines itself and advances pos with each, so the outer pos++ lands on the audio
				// line.
				perfTxt.pPaths_ObjPrefab = new List<string>();
				perfTxt.pPaths_FacialAnimClip = new List<string>();
				for (int ii=0; ii < paraNum; ii++)
				{
					// Entries are "object::motion::facial" or "object::facial"; with two parts the
					// motion is taken as "null". Empty pieces from doubled separators are dropped.
					string[] strs	= line.Split(new string[]{"::"}, StringSplitOptions.RemoveEmptyEntries);
					string objPath	= strs[0];
					string motion	= (strs.Length >= 3)? strs[1] : "null";
					string facialMotion	= (strs.Length >= 3)? strs[2] : strs[1];

					perfTxt.pPaths_ObjPrefab.Add(objPath);
					{
						string motionPath = string.Empty;
						if (motion != "null")
						{
							motionPath = motion;
						}
						perfTxt.pPaths_ObjMotion.Add(motionPath);
					}
					{
						string motionPath = string.Empty;
						if (facialMotion != "null")
						{
							motionPath = facialMotion;
						}
						perfTxt.pPaths_FacialAnimClip.Add(motionPath);
					}
					// The text must hold a line for every object; running out leaves line null,
					// and the Split above then throws.
					if (ii < paraNum-1)
					{
						line = sr.ReadLine();
						pos++;
					}
				}
				isArray = false;
			}
			else if (pos == posBegin+1)
			{
				// Only the exact lowercase "null" maps to empty here, unlike the 2D paths.
				perfTxt.pPath_AcbFile = (line != "null") ? line : string.Empty;
			}
			else if (pos == posBegin+2)
			{
				perfTxt.bCamOffsetEnable = Convert.ToBoolean(line);
			}
			else if (pos == posBegin+3)
			{
				perfTxt.sCamOffsetObjId = Convert.ToInt32(line);
			}
			else if (pos == posBegin+4)
			{
				perfTxt.fCamOffsetHeightScale = Convert.ToSingle(line, CultureInfo.InvariantCulture);
			}

			line = sr.ReadLine();
			pos++;
		}

		return perfTxt;
	}

	public static OlPerformanceTxt Import(string pTxtPathFull)
	{
		// Reads the whole file and parses it with the byte overload.
		byte[] bytes = File.ReadAllBytes(pTxtPathFull);
		return OlPerformanceTxt.Import(bytes);
	}
}
