/*
 * Sorts each loaded Unity AssetBundle into a live-asset category by comparing its name with the
 * file names listed in an HpOmniLiveBytes record, then loads that category's objects into a shared
 * HpOmniLiveAssetInOut result. cbOnFinishLoadingAssetBundle is the entry point. It calls
 * GetAssetTypeFromAssetBundle, stores the bundle in a per-character or common slot, and hands off
 * to one LoadAssets_ method. Some loaders read earlier results from that shared result, so bundle
 * arrival order matters. STAGE and STAGE_DECO need the OlSettings set when DATA loads, and
 * PERFORMANCE, OUTRO and KIZUNA need CHARA bundles or objects already stored. The private helpers
 * turn path lists from settings and text descriptors into file names and load the matching assets.
 */
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

#region Util class
/// <summary>
/// Holds only static methods and no fields, so all state between calls lives in the
/// HpOmniLiveAssetInOut the caller passes by ref.
/// </summary>
public class HpScreenOmniLiveAssetBundle
{
	// ............................................................
	// 特定のアセットに絞り込むための定義
	// ............................................................
	public static HpDef.eLIVE_ASSETTYPE GetAssetTypeFromAssetBundle( AssetBundle pAssetBundle, HpOmniLiveBytes pInAssetByte, out int sAssetId)
	{
		// A bundle whose name matches none of the listed files falls through and is reported as
		// DATA.
		HpDef.eLIVE_ASSETTYPE	eRet = HpDef.eLIVE_ASSETTYPE.DATA;
				
		// For non-character types the caller ignores sAssetId. After an unmatched loop over a
		// non-empty list it holds the last index, not 0.
		sAssetId				= 0;
		string			sTmp;

		// Data
		sTmp				= Path.GetFileNameWithoutExtension( pInAssetByte.assetData );
		// Comparisons are exact, case-sensitive string equality. Each later match overwrites eRet,
		// so if two fields share a file name the one checked later wins, and a character match
		// below overrides all of them.
		if( pAssetBundle.name == sTmp ) {
			eRet	= HpDef.eLIVE_ASSETTYPE.DATA;
		}
		// Stage
		sTmp				= Path.GetFileNameWithoutExtension( pInAssetByte.assetStage );
		if( pAssetBundle.name == sTmp ) {
			eRet	= HpDef.eLIVE_ASSETTYPE.STAGE;
		}
		// StageDeco
		sTmp				= Path.GetFileNameWithoutExtension( pInAssetByte.assetStageDeco );
		if( pAssetBundle.name == sTmp ) {
			eRet	= HpDef.eLIVE_ASSETTYPE.STAGE_DECO;
		}
		// Outro
		sTmp				= Path.GetFileNameWithoutExtension( pInAssetByte.assetOutro );
		if( pAssetBundle.name == sTmp ) {
			eRet	= HpDef.eLIVE_ASSETTYPE.OUTRO;
		}
		// Kizuna
		sTmp				= Path.GetFileNameWithoutExtension( pInAssetByte.assetKizuna );
		if( pAssetBundle.name == sTmp ) {
			eRet	= HpDef.eLIVE_ASSETTYPE.KIZUNA;
		}
		// Optional
		sTmp				= Path.GetFileNameWithoutExtension( pInAssetByte.assetOptional );
		if( pAssetBundle.name == sTmp ) {
			eRet	= HpDef.eLIVE_ASSETTYPE.OPTIONAL;
		}
		
		// Chara
		for (int i = 0; i < pInAssetByte.packCharacterDataEx.Count; ++i )
		{
			string sTmpChara	= Path.GetFileNameWithoutExtension( pInAssetByte.packCharacterDataEx[i].assetCharacter );
			string sTmpData		= Path.GetFileNameWithoutExtension( pInAssetByte.packCharacterDataEx[i].assetDataEx );
			string sTmpPerform	= Path.GetFileNameWithoutExtension( pInAssetByte.packCharacterDataEx[i].assetPerformance );
			
			// sAssetId is set before the tests, so a break leaves it at the index of the matching
			// entry.
			sAssetId			= i;
			if( pAssetBundle.name == sTmpChara ) {
				eRet		= HpDef.eLIVE_ASSETTYPE.CHARA;
				break;
			}
			else if( pAssetBundle.name == sTmpData ) {
				eRet		= HpDef.eLIVE_ASSETTYPE.DATA_EX;
				break;
			}
			else if( pAssetBundle.name == sTmpPerform ) {
				eRet		= HpDef.eLIVE_ASSETTYPE.PERFORMANCE;
				break;
			}
		}
		
		return	eRet;
	}
	
	/// <summary>
	/// アセット読み込み完了後のコールバック
	/// </summary>
	/// <param name="pAssetBundle">アセットバンドル</param>
	/// <param name="pInAssetByte">AssetBundle名指定ファイルのデータ</param>
	/// <param name="pInKizunaIds">絆が起きる相手のキャラクターID</param>
	public static void cbOnFinishLoadingAssetBundle( AssetBundle pAssetBundle, HpOmniLiveBytes pInAssetByte, List<int> pInKizunaIds, int sMstLiveId, ref HpOmniLiveAssetInOut pResult)
	{
		int					sAssetId	= 0;
		// The returned index is used only for the three per-character types.
		HpDef.eLIVE_ASSETTYPE	eType	= GetAssetTypeFromAssetBundle( pAssetBundle, pInAssetByte, out sAssetId );
		
		if( eType == HpDef.eLIVE_ASSETTYPE.CHARA ) {
			// The per-character lists are indexed directly, so they must already hold an element
			// at sAssetId.
			pResult.pAssetChara[sAssetId]	= pAssetBundle;
			pResult.pObjChara[sAssetId]		= LoadAssets_CHARA( pResult.pAssetChara[sAssetId] );
		}
		else if( eType == HpDef.eLIVE_ASSETTYPE.DATA_EX ) {
			pResult.pAssetDataEx[sAssetId]	= pAssetBundle;
			pResult.pObjDataEx[sAssetId]	= LoadAssets_DATAEX( pResult.pAssetDataEx[sAssetId] );
		}
		else if( eType == HpDef.eLIVE_ASSETTYPE.PERFORMANCE ) {
			pResult.pAssetPerform[sAssetId]	= pAssetBundle;
			// Performance objects also need the character bundle of the same index. If that bundle
			// has not been stored yet, only the performance bundle is kept and pObjPerform stays
			// unchanged.
			if( pResult.pAssetChara[sAssetId] != null ) {
				pResult.pObjPerform[sAssetId]	= LoadAssets_PERFORM( pResult.pAssetPerform[sAssetId], pResult.pAssetChara[sAssetId] );
			}
		}
		else {
			// Common bundles go into pAssetCommon at the integer value of their enum type.
			pResult.pAssetCommon[(int)eType]	= pAssetBundle;
			if( eType == HpDef.eLIVE_ASSETTYPE.DATA ) {
				// The stage file name lets the DATA loader pick the OlSettings that fits this
				// stage.
				string sAssetName_STAGE	= Path.GetFileNameWithoutExtension( pInAssetByte.assetStage );
				// pResult.pSettings is written here. STAGE and STAGE_DECO read it later, and both
				// return null while it is still null.
				pResult.pObjData		= LoadAssets_DATA( pResult.pAssetCommon[(int)eType], sAssetName_STAGE, out pResult.pSettings );
			}
			else if( eType == HpDef.eLIVE_ASSETTYPE.STAGE ) {
				pResult.pObjStage		= LoadAssets_STAGE( pResult.pAssetCommon[(int)eType], pResult.pSettings );
			}
			else if( eType == HpDef.eLIVE_ASSETTYPE.STAGE_DECO ) {
				pResult.pObjStageDeco	= LoadAssets_STAGEDECO( pResult.pAssetCommon[(int)eType], pResult.pSettings );
			}
			else if( eType == HpDef.eLIVE_ASSETTYPE.OUTRO ) {
				// The character deck slot comes from the live id and the constant 2 through
				// ConvertDeckIndexOutgameToIngame. The outro then looks up its assets in that
				// character's bundle as well.
				int	sCharaDeck	= HpDef.ConvertDeckIndexOutgameToIngame( sMstLiveId, 2 );
				pResult.pObjOutro	= LoadAssets_OUTRO( pResult.pAssetCommon[(int)eType], pResult.pAssetChara[sCharaDeck] );
			}
			else if( eType == HpDef.eLIVE_ASSETTYPE.KIZUNA ) {
				// pObjChara is passed by ref because the kizuna loader replaces partner entries
				// with enlarged arrays.
				pResult.pObjKizuna	= LoadAssets_KIZUNA( pResult.pAssetCommon[(int)eType], pResult.pAssetChara, pInKizunaIds, ref pResult.pObjChara );
			}
			else if( eType == HpDef.eLIVE_ASSETTYPE.OPTIONAL ) {
				pResult.pObjOptional	= LoadAssets_OPTIONAL( pResult.pAssetCommon[(int)eType] );
			}
		}
	}

	// ............................................................
	//! 配列を結合してもう一個作ります！
	/*!
		@param[in]	pA	配列 A
		@param[in]	pB	配列 B
		@return	配列 A B を結合しちゃった新しい配列
	*/
	public static T[] CombineArray<T>(T[] pA, T[] pB)
	{
		// Builds a new array holding A's elements and then B's. For lengths 3 and 2 the result has
		// 5 slots, with B starting at index 3. Neither input is modified.
		T[] ret = new T[pA.Length + pB.Length];
		System.Array.Copy( pA, ret, pA.Length );
		System.Array.Copy( pB, 0, ret, pA.Length, pB.Length );
		return	ret;
	}

	// ............................................................
	//! 配列の中身をリストへぶっこんどきます！
	/*!
		@param[in]		pSrc	配列
		@param[in,out]	pDst	リスト（ぶっこむほう
	*/
	private static void _AddRange<T>(List<T> pSrc, ref List<Object> pDst)
	where T : Object
	{
		// Appends each element in order, upcast to UnityEngine.Object, onto the caller's list.
		for (int i = 0; i < pSrc.Count; ++i)
		{
			pDst.Add( pSrc[i] as Object );
		}
	}

	// ============================================================
	// 汎用的なアセットの抽出

	// ............................................................
	//! 指定した名前を含むパスのオブジェクトをたくさん収集します
	/*!
		@param[in]	pAssetBundle	アセットバンドル
		@param[in]	pAllAssetNames	全てのアセット名
		@param[in]	pCheckName		チェックする名前（これを含むパスのアセットを対象とする）
		@return	とりだしたオブジェクト達
	*/
	private static List<T> _CollectObjectsContainingName<T>(AssetBundle pAssetBundle, string[] pAllAssetNames, string pCheckName, bool bFileNameOnly=false)
	where T : Object
	{
		// First pass keeps the full asset paths that contain pCheckName as a substring. With
		// bFileNameOnly the test uses only the extensionless file name, so folder names cannot
		// cause a match.
		List<string> lTmpValids = new List<string>();
		for (int i = 0; i < pAllAssetNames.Length; ++i) {
			string sCheckName = pAllAssetNames[i];
			if( bFileNameOnly == true ) {
				sCheckName = Path.GetFileNameWithoutExtension( sCheckName );
			}
			// The match is a plain ordinal substring test, so a key such as "a" also matches "ab".
			if (sCheckName.Contains( pCheckName ))
			{
				lTmpValids.Add( pAllAssetNames[i] );
			}
		}
		
		List<T>	ret = new List<T>();
		for (int i = 0; i < lTmpValids.Count; ++i)
		{
			// The untyped load returns whatever object the bundle holds under that path.
			Object tmp = pAssetBundle.LoadAsset( lTmpValids[i] );
			// The runtime type must equal T exactly, so objects of a subclass of T are dropped.
			if (tmp != null && tmp.GetType() == typeof(T))
			{
				ret.Add( tmp as T );
			}
		}
		lTmpValids.Clear();
		return	ret;
	}
	private static List<string> _CollectValidAssetNames(List<string> pPaths)
	{
		List<string> ret = new List<string>();
		for (int i = 0; i < pPaths.Count; ++i)
		{
			// Empty paths are skipped, so unused slots in settings or text descriptors add no
			// names.
			if( pPaths[i] != string.Empty ) {
				// Only the extensionless file name is kept, and LoadAsset later resolves by that
				// name. For example "folder/prefab_a.prefab" becomes "prefab_a".
				ret.Add( Path.GetFileNameWithoutExtension( pPaths[i] ) );
			}
		}
		return	ret;
	}
	private static List<string> _CollectValidAssetNames(string pPath)
	{
		// Wraps the single path so it goes through the same empty-check and file-name reduction as
		// a list.
		List<string> ret = new List<string>{ pPath };
		return	_CollectValidAssetNames( ret );
	}
	/// <summary>
	/// Produces two parallel lists of equal length, with every entry typed as T. LoadAssets_DATA
	/// needs them to load each name with an explicit type.
	/// </summary>
	private static void _CollectValidAssetNamesWithType<T>(List<string> pPaths, out List<string> pOutAssetNames, out List<System.Type> pOutAssetTypes)
	where T : Object
	{
		pOutAssetNames	= _CollectValidAssetNames(pPaths);
		pOutAssetTypes	= new List<System.Type>();
		for( int i=0; i < pOutAssetNames.Count; ++i ) {
			pOutAssetTypes.Add( typeof(T) );
		}
	}
	private static void _CollectValidAssetNamesWithType<T>(string pPath, out List<string> pOutAssetNames, out List<System.Type> pOutAssetTypes)
	where T : Object
	{
		pOutAssetNames	= _CollectValidAssetNames(pPath);
		pOutAssetTypes	= new List<System.Type>();
		for( int i=0; i < pOutAssetNames.Count; ++i ) {
			pOutAssetTypes.Add( typeof(T) );
		}
	}
	
	// ............................................................
	// パフォーマンステキスト（スキルや終曲）
	private static List<OlPerformanceTxt> _CollectPerformanceTxt(AssetBundle pAssetBundle, string[] pAllAssetNames, string pCheckName, ref List<Object> pInOutObjectList)
	{
		// Every TextAsset whose path contains pCheckName is treated as a performance descriptor.
		List<TextAsset>	lTmpPerformTxts = _CollectObjectsContainingName<TextAsset>( pAssetBundle, pAllAssetNames, pCheckName );
		
		List<OlPerformanceTxt>	lRetPerformTxts = new List<OlPerformanceTxt>();
		for( int i=0; i < lTmpPerformTxts.Count; ++i ) {
			// The raw TextAsset is added to the caller's object list too, alongside its parsed
			// form.
			pInOutObjectList.Add( lTmpPerformTxts[i] );

			// Each descriptor is parsed from the text's bytes by OlPerformanceTxt.Import.
			lRetPerformTxts.Add( OlPerformanceTxt.Import( lTmpPerformTxts[i].bytes ) );
		}
		lTmpPerformTxts.Clear();
		return	lRetPerformTxts;
	}
	private static List<Object> _CollectObjectsFromPerformanceTxt(AssetBundle pAssetBundle, OlPerformanceTxt pTxt)
	{
		// TXT に記載されてるアセット名一覧の作成
		List<string>		lValidNames = new List<string>();
		// Names are gathered field by field in a fixed order, and that order carries into the
		// returned objects. Duplicate names are not removed and load twice.
		lValidNames.AddRange( _CollectValidAssetNames( pTxt.pPaths_FacialAnimClip ) );
		lValidNames.AddRange( _CollectValidAssetNames( pTxt.pPaths_ObjMotion ) );
		lValidNames.AddRange( _CollectValidAssetNames( pTxt.pPaths_ObjPrefab ) );
		lValidNames.AddRange( _CollectValidAssetNames( pTxt.pPath_2dPrefab ) );
		lValidNames.AddRange( _CollectValidAssetNames( pTxt.pPath_2dTexForBg ) );
		lValidNames.AddRange( _CollectValidAssetNames( pTxt.pPath_AcbFile ) );
		lValidNames.AddRange( _CollectValidAssetNames( pTxt.pPath_CamPrefab ) );
		
		// Asset 読み出し
		List<Object>		lRetAssets = new List<Object>();
		for (int i = 0; i < lValidNames.Count; ++i)
		{
			// Loads by name without a type. Names with no asset in this bundle are dropped
			// silently, which lets callers try one descriptor against several bundles.
			Object tmp = pAssetBundle.LoadAsset( lValidNames[i] );
			if( tmp != null )
			{
				lRetAssets.Add( tmp );
			}
		}
		lValidNames.Clear();
		
		return	lRetAssets;
	}
	
	// ............................................................
	// 絆テキスト
	private static OlKizunaTxt _CollectKizunaTxt(AssetBundle pAssetBundle, string[] pAllAssetNames, string pCheckName, ref List<Object> pInOutObjectList)
	{
		List<TextAsset>	lTmpKizunaTxts = _CollectObjectsContainingName<TextAsset>( pAssetBundle, pAllAssetNames, pCheckName );
		
		TextAsset		assetKizunaTxt = null;
		// Only the first matching kizuna text is used and any further matches are ignored.
		if( lTmpKizunaTxts.Count > 0 ) {
			assetKizunaTxt	= lTmpKizunaTxts[0];
		}
		
		// With no match, a fresh OlKizunaTxt that was never imported is returned and no text asset
		// is recorded.
		OlKizunaTxt		ret = new OlKizunaTxt();
		if( assetKizunaTxt != null ) {
			pInOutObjectList.Add( assetKizunaTxt );

	
			ret.Import( assetKizunaTxt.bytes );
		}
		lTmpKizunaTxts.Clear();
		return	ret;
	}
	private static List<Object> _CollectObjectsFromKizunaTxt(AssetBundle pAssetBundle, OlKizunaTxt pTxt)
	{
		// TXT に記載されてるアセット名一覧の作成
		List<string>		lValidNames = new List<string>();
		// Same name-then-load pattern as the performance version, over the kizuna descriptor's
		// camera, effect, prop, sound, background texture and dialogue animation paths.
		lValidNames.AddRange( _CollectValidAssetNames( pTxt.pPath_CamAnim ) );
		lValidNames.AddRange( _CollectValidAssetNames( pTxt.pPath_Fx2D ) );
		lValidNames.AddRange( _CollectValidAssetNames( pTxt.pPath_Props ) );
		lValidNames.AddRange( _CollectValidAssetNames( pTxt.pPath_SeAcb ) );
		lValidNames.AddRange( _CollectValidAssetNames( pTxt.pPath_TexForBG2D ) );
		lValidNames.AddRange( _CollectValidAssetNames( pTxt.pSerif.pAnimPath ) );
		
		// Asset 読み出し
		List<Object>		lRetAssets = new List<Object>();
		for (int i = 0; i < lValidNames.Count; ++i)
		{
			Object tmp = pAssetBundle.LoadAsset( lValidNames[i] );
			if( tmp != null )
			{
				lRetAssets.Add( tmp );
			}
		}
		lValidNames.Clear();
		
		return	lRetAssets;
	}
	
	// ............................................................
	// 汎用的なアセットの抽出ここまで
	// ============================================================


	// ............................................................
	//! DATA アセットバンドルからアセットを読みこみます
	/*!
		@param[in]	pAssetBundle	アセットバンドル
		@return	とりだしたオブジェクト達
	*/
	public static Object[] LoadAssets_DATA(AssetBundle pAssetBundle, string pAssetName_STAGE, out OlSettings pOutSettings)
	{
		// Stays null unless at least one OlSettings asset is found.
		pOutSettings = null;

		List<Object>	lReturns = new List<Object>();

		string[]		allNames = pAssetBundle.GetAllAssetNames();
		
		// OlSetting 集める。
		List<OlSettings>	lNamesSettings = _CollectObjectsContainingName<OlSettings>( pAssetBundle, allNames, "settings/" );
		_AddRange( lNamesSettings, ref lReturns );

		// ダンスモーション集める。
		List<AnimationClip>	lNamesDance = _CollectObjectsContainingName<AnimationClip>( pAssetBundle, allNames, OlAssetBundleDef.s_pNAME_DANCEMOTION, true );
		_AddRange( lNamesDance, ref lReturns );
		
		if( lNamesSettings.Count > 0 ) {
			// Several settings may exist, and one is chosen by GetSettingsByStageSize using the
			// stage bundle's name.
			pOutSettings	= OmniLiveAssetBundle.GetSettingsByStageSize( lNamesSettings, pAssetName_STAGE );

			// OlSettings 中に記載されているアセットの収集

			// カメラ Prefab 取得
			List<string>	lValidNames = new List<string>();
			List<System.Type>	lValidTypes = new List<System.Type>();
			
			List<string>	lNames;
			List<System.Type>	lTypes;

			// Each settings field adds names tagged with the type to load them as, so a same-named
			// asset of another type is not picked.
			_CollectValidAssetNamesWithType<GameObject>( pOutSettings.cameraPrefabPath, out lNames, out lTypes );
			lValidNames.AddRange( lNames );
			lValidTypes.AddRange( lTypes );
			
			// タイムラインスクリプト取得
			_CollectValidAssetNamesWithType<OlTimelineScript>( pOutSettings.timelineScriptPath, out lNames, out lTypes );
			lValidNames.AddRange( lNames );
			lValidTypes.AddRange( lTypes );
			
			// ライブ前の企業演出カメラアニメ
			_CollectValidAssetNamesWithType<GameObject>( pOutSettings.BackScreen_CamAnimPath, out lNames, out lTypes );
			lValidNames.AddRange( lNames );
			lValidTypes.AddRange( lTypes );
			// ライブ前の企業演出エフェクト系
			_CollectValidAssetNamesWithType<GameObject>( pOutSettings.BackScreen_FXPath, out lNames, out lTypes );
			lValidNames.AddRange( lNames );
			lValidTypes.AddRange( lTypes );
			// ライブ前の企業演出テクスチャ
			_CollectValidAssetNamesWithType<Texture>( pOutSettings.BackScreen_TexPath, out lNames, out lTypes );
			lValidNames.AddRange( lNames );
			lValidTypes.AddRange( lTypes );
			// キーワード「れいん」
			_CollectValidAssetNamesWithType<Texture>( pOutSettings.circlingFX_Tex, out lNames, out lTypes );
			lValidNames.AddRange( lNames );
			lValidTypes.AddRange( lTypes );
			// キーワード「ぴいん」
			_CollectValidAssetNamesWithType<Texture>( pOutSettings.fallingFX_Tex, out lNames, out lTypes );
			lValidNames.AddRange( lNames );
			lValidTypes.AddRange( lTypes );
			// B・W演出
			_CollectValidAssetNamesWithType<GameObject>( pOutSettings.effect_INTRO.pPrefab2D_Path, out lNames, out lTypes );
			lValidNames.AddRange( lNames );
			lValidTypes.AddRange( lTypes );

			// Asset 読み出し
			for (int i = 0; i < lValidNames.Count; ++i)
			{
				// lValidNames and lValidTypes were filled in step, so index i pairs each name with
				// its type.
				Object tmp = pAssetBundle.LoadAsset( lValidNames[i], lValidTypes[i] );
				if( tmp != null ) {
					lReturns.Add( tmp );
				}
			}
			lValidNames.Clear();
			lValidTypes.Clear();
			lNames.Clear();
			lTypes.Clear();
		}
		
		// Result order is settings objects, then dance clips, then the assets the chosen settings
		// list.
		return	lReturns.ToArray();
	}
	
	// ............................................................
	//! DATAEX アセットバンドルからアセットを読みこみます
	/*!
		@param[in]	pAssetBundle	アセットバンドル
		@return	とりだしたオブジェクト達
	*/
	public static Object[] LoadAssets_DATAEX(AssetBundle pAssetBundle)
	{
		// DATA_EX bundles are loaded whole, with no filtering.
		return	pAssetBundle.LoadAllAssets();
	}

	// ............................................................
	//! CHARA アセットバンドルからアセットを読みこみます
	/*!
		@param[in]	pAssetBundle	アセットバンドル
		@return	とりだしたオブジェクト達
	*/
	public static Object[] LoadAssets_CHARA(AssetBundle pAssetBundle)
	{
		List<Object>	lReturns = new List<Object>();
		
		string[] 		allNames = pAssetBundle.GetAllAssetNames();

		// キャラクター Prefab の読み込み
		for (int i = 0; i < allNames.Length; ++i)
		{
			string			sName	= Path.GetFileNameWithoutExtension( allNames[i] );
			// Splits the file name on underscores with empty pieces removed. "prefab_chara01"
			// gives "prefab" first and is loaded, while "chara01_prefab" is not.
			string[]		sSplits	= sName.Split(new string[]{ "_" }, System.StringSplitOptions.RemoveEmptyEntries);
			if( sSplits[0] == "prefab" ) {
				Object	objPrefab	= pAssetBundle.LoadAsset( allNames[i] );
				if( objPrefab != null ) {
					lReturns.Add( objPrefab );
				}
			}
		}

		// スキルパフォーマンス入れてしまいます
		List<OlPerformanceTxt>	lNamesPerformTxt = new List<OlPerformanceTxt>();
		// Skill descriptors are read from the character bundle itself, and their assets come from
		// the same bundle.
		lNamesPerformTxt = _CollectPerformanceTxt( pAssetBundle, allNames, OlAssetBundleDef.s_pNAME_TXT_SKILL, ref lReturns );

		for( int i=0; i < lNamesPerformTxt.Count; ++i ) {
			lReturns.AddRange( _CollectObjectsFromPerformanceTxt( pAssetBundle, lNamesPerformTxt[i] ) );
		}
		lNamesPerformTxt.Clear();

		return	lReturns.ToArray();
	}

	// ............................................................
	//! STAGE アセットバンドルからアセットを読みこみます
	/*!
		@param[in]	pAssetBundle	アセットバンドル
		@return	とりだしたオブジェクト達
	*/
	public static Object[] LoadAssets_STAGE(AssetBundle pAssetBundle, OlSettings pInSettings)
	{
		// Without settings there is nothing to select by, and the caller stores null as the stage
		// objects.
		if( pInSettings != null ) {
			List<string>	lValidNames = new List<string>();
			
			lValidNames.AddRange( _CollectValidAssetNames( pInSettings.stagePrefab_BASE ) );
			lValidNames.AddRange( _CollectValidAssetNames( pInSettings.stagePrefab_CYALUME ) );
			lValidNames.AddRange( _CollectValidAssetNames( pInSettings.stagePrefab_LIGHT ) );
			lValidNames.AddRange( _CollectValidAssetNames( pInSettings.stagePrefab_ORDERLIGHT ) );
			lValidNames.AddRange( _CollectValidAssetNames( pInSettings.stagePrefab_SCREEN ) );
			lValidNames.AddRange( _CollectValidAssetNames( pInSettings.stagePrefab_UVANIM ) );
			
			List<Object>	lReturns = new List<Object>();
			for (int i = 0; i < lValidNames.Count; ++i)
			{
				Object			objPrefab	= pAssetBundle.LoadAsset( lValidNames[i] );
				if( objPrefab != null ) {
					lReturns.Add( objPrefab );
				}
			}
			return	lReturns.ToArray();
		}
		
		return	null;
	}

	// ............................................................
	//! ステージデコ アセットバンドルからアセットを読みこみます
	/*!
		@param[in]	pAssetBundle	アセットバンドル
		@return	とりだしたオブジェクト達
	*/
	public static Object[] LoadAssets_STAGEDECO(AssetBundle pAssetBundle, OlSettings pInSettings)
	{
		// Same as the stage loader but over the six stage-decoration fields, and also returns null
		// without settings.
		if( pInSettings != null ) {
			List<string>	lValidNames = new List<string>();
			
			lValidNames.AddRange( _CollectValidAssetNames( pInSettings.stageDeco_BASE ) );
			lValidNames.AddRange( _CollectValidAssetNames( pInSettings.stageDeco_LIGHT ) );
			lValidNames.AddRange( _CollectValidAssetNames( pInSettings.stageDeco_ORDERLIGHT ) );
			lValidNames.AddRange( _CollectValidAssetNames( pInSettings.stageDeco_SCREEN ) );
			lValidNames.AddRange( _CollectValidAssetNames( pInSettings.stageDeco_UVANIM ) );
			lValidNames.AddRange( _CollectValidAssetNames( pInSettings.stageDeco_CYALUME ) );
			
			List<Object>	lReturns = new List<Object>();
			for (int i = 0; i < lValidNames.Count; ++i)
			{
				Object			objPrefab	= pAssetBundle.LoadAsset( lValidNames[i] );
				if( objPrefab != null ) {
					lReturns.Add( objPrefab );
				}
			}
			return	lReturns.ToArray();
		}
		
		return	null;
	}

	// ............................................................
	//! OUTRO アセットバンドルからアセットを読みこみます
	/*!
		@param[in]	pAssetBund_Outro	アセットバンドル（のoutro）
		@param[in]	pAssetBund_Chara	アセットバンドル（のchara）
		@return	とりだしたオブジェクト達
	*/
	public static Object[] LoadAssets_OUTRO(AssetBundle pAssetBund_Outro, AssetBundle pAssetBund_Chara)
	{
		List<Object>	lReturns = new List<Object>();

		// スキルパフォーマンス入れてしまいます
		List<OlPerformanceTxt>	lNamesPerformTxt = new List<OlPerformanceTxt>();
		// Outro descriptors come from the outro bundle. The assets they name are looked up first
		// in the character bundle and then in the outro bundle, so a name present in both yields
		// two objects.
		lNamesPerformTxt = _CollectPerformanceTxt( pAssetBund_Outro, pAssetBund_Outro.GetAllAssetNames(), OlAssetBundleDef.s_pNAME_TXT_OUTRO, ref lReturns );

		for( int i=0; i < lNamesPerformTxt.Count; ++i ) {
			lReturns.AddRange( _CollectObjectsFromPerformanceTxt( pAssetBund_Chara, lNamesPerformTxt[i] ) );
			lReturns.AddRange( _CollectObjectsFromPerformanceTxt( pAssetBund_Outro, lNamesPerformTxt[i] ) );
		}
		lNamesPerformTxt = null;

		return	lReturns.ToArray();
	}

	// ............................................................
	//! PERF アセットバンドルからアセットを読みこみます
	/*!
		@param[in]	pAssetBund_Perform	アセットバンドル（のperformance）
		@param[in]	pAssetBund_Chara	アセットバンドル（のchara）
		@return	とりだしたオブジェクト達
	*/
	public static Object[] LoadAssets_PERFORM(AssetBundle pAssetBund_Perform, AssetBundle pAssetBund_Chara)
	{
		List<Object>	lReturns = new List<Object>();

		// スキルパフォーマンス入れてしまいます
		List<OlPerformanceTxt>	lNamesPerformTxt = new List<OlPerformanceTxt>();
		// Same two-bundle lookup as the outro: descriptors from the performance bundle, assets
		// from the character bundle and then the performance bundle.
		lNamesPerformTxt = _CollectPerformanceTxt( pAssetBund_Perform, pAssetBund_Perform.GetAllAssetNames(), OlAssetBundleDef.s_pNAME_TXT_SKILL, ref lReturns );

		for( int i=0; i < lNamesPerformTxt.Count; ++i ) {
			lReturns.AddRange( _CollectObjectsFromPerformanceTxt( pAssetBund_Chara, lNamesPerformTxt[i] ) );
			lReturns.AddRange( _CollectObjectsFromPerformanceTxt( pAssetBund_Perform, lNamesPerformTxt[i] ) );
		}
		lNamesPerformTxt = null;

		return	lReturns.ToArray();
	}
	
	// ............................................................
	//! KIZUNA アセットバンドルからアセットを読みこみます
	/*!
		@param[in]	pAssetBund_Kizuna
		@param[in]	pAssetBund_Chara
		@param[in]	pCharaIds
		@return	とりだしたオブジェクト達
	*/
	public static Object[] LoadAssets_KIZUNA(AssetBundle pAssetBund_Kizuna, List<AssetBundle> pAssetBund_Chara, List<int> pCharaIds, ref List<Object[]> pInOutCharaObjects)
	{

		// pAssetBund_Chara を pCharaIds の順に並び替えた一時データを作っておく
		Dictionary<int,int>		mapTmpCharaIds = new Dictionary<int,int>();
		// Maps each wanted partner id to its index in pAssetBund_Chara, using the id parsed from
		// the bundle name. Bundles whose id is not in pCharaIds are skipped, and if two bundles
		// yield the same id the later index wins.
		for (int i = 0; i < pAssetBund_Chara.Count; ++i )
		{
			int	sContainId	= OlAssetBundleDef.GetCharaIdFromName( pAssetBund_Chara[i].name );

			for (int j = 0; j < pCharaIds.Count; ++j)
			{
				if( sContainId == pCharaIds[j]) {
					mapTmpCharaIds[sContainId]	= i;
					break;
				}
			}
		}
	
		// TXT収集
		List<Object>	lReturns = new List<Object>();
		
		// The kizuna text itself is added to lReturns here, before any assets it names.
		OlKizunaTxt		lKizunaTxt = _CollectKizunaTxt( pAssetBund_Kizuna, pAssetBund_Kizuna.GetAllAssetNames(), OlAssetBundleDef.s_pNAME_TXT_KIZUNA, ref lReturns );
		

		// 絆ファイルのテキストにある相手ごとダンスを適用させたい
		for (int i = 0; i < pCharaIds.Count; ++i)
		{
			int sPartnerid = System.Convert.ToInt32(pCharaIds[i]);
			
			// Partners without a loaded character bundle get nothing added.
			if( mapTmpCharaIds.ContainsKey( sPartnerid ) ) {
				// キャラクターごとに内容を作る
				int				iTmpI			= mapTmpCharaIds[sPartnerid];
				AssetBundle		assetTmpChara	= pAssetBund_Chara[iTmpI];
				string[]		tmpNames		= assetTmpChara.GetAllAssetNames();

				List<Object>	lTmpObjects		= new List<Object>();
				// For each key pair in the text, prefabs whose file name contains the name key are
				// collected, along with facial clips for a non-empty facial key. pChara_KeyFacial
				// must have at least as many entries as pChara_KeyName.
				for (int j = 0; j < lKizunaTxt.pChara_KeyName.Count; ++j)
				{
					// Prefab（キャラクター本体）抜き出し
					List<GameObject>	lTmpPrefab = _CollectObjectsContainingName<GameObject>( assetTmpChara, tmpNames, lKizunaTxt.pChara_KeyName[j], true );
					_AddRange( lTmpPrefab, ref lTmpObjects );
					
					// Facialアニメ抜き出し
					List<AnimationClip>	lTmpFacial = new List<AnimationClip>();
					if( lKizunaTxt.pChara_KeyFacial[j] != string.Empty ) {
						lTmpFacial = _CollectObjectsContainingName<AnimationClip>( assetTmpChara, tmpNames, lKizunaTxt.pChara_KeyFacial[j], true );
						_AddRange( lTmpFacial, ref lTmpObjects );
					}
					lTmpPrefab.Clear();
					lTmpFacial.Clear();
				}
				
				// 最終的な格納場所に参照コピーしたのをぶっこむ
				Object[] refArraySource		= pInOutCharaObjects[iTmpI];
				pInOutCharaObjects[iTmpI]	= CombineArray<Object>( refArraySource, lTmpObjects.ToArray() );
			}
		}
		

		// その他 Asset をぶっこむ
		lReturns.AddRange( _CollectObjectsFromKizunaTxt( pAssetBund_Kizuna, lKizunaTxt ) );
		
		return	lReturns.ToArray();
	}

	// ............................................................
	//! OPTINAL アセットバンドルからアセットを読みこみます
	/*!
		@param[in]	pAssetBund_Optional
		@return	とりだしたオブジェクト達
	*/
	public static Object[] LoadAssets_OPTIONAL(AssetBundle pAssetBund_Optional)
	{
		List<Object>	lReturns = new List<Object>();

		string[]		allNames = pAssetBund_Optional.GetAllAssetNames();
		
		// Prefab 取得
		List<GameObject>	lNames = _CollectObjectsContainingName<GameObject>( pAssetBund_Optional, allNames, "prefab_", true );
		for (int i = 0; i < lNames.Count; ++i)
		{
			lReturns.Add( lNames[i] );
		}
		lNames.Clear();
		lNames = null;

		return	lReturns.ToArray();
	}
}

#endregion
