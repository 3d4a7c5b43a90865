using UnityEngine;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// ビュワーシーン起動時に読み込んでおくべきコンポーネントや、SE再生などのユーティリティ的なクラス
/// 
/// 探すのが面倒だと思うので状態を以下の順で配置する。
///   1. 初期化(コンストラクタ、メソッド名がInitialize、Awake、Startなど)
///   2. 状態チェック(メソッド名やリソース名が Find、Get、Is、Check で始まるメソッド等)
///   3. 状態を変化させるアクション（メソッド名に Add、Load、Set)などが入っているメソッド。
///   4. メソッドから起動させるメソッド(メソッド名にto、as）（引数違いや具体化メソッドなど）。外部依存性が高い。
///   5. コルーチンなどで定義されているメソッド（mono継承の場合のみ）
///   6. 死亡状態への変化（メソッド名がDisposeやDestroyなど）
/// 
/// リソースの読み込みなどは全てStreamingAssetsからやること。
/// </summary>
public class HpAudioManager : MonoBehaviour
{
	//************************************************************
	//パブリック変数
	//************************************************************
	
	public  CriAtom          theCriAtom;
	public  CriWareInitializer	theCriInitializer;
	
	public enum eAUDIOTYPE
	{
		SE,
		BGM,
		VOICE,
		MULTI_VOICE,
	}
	
	public  GameObject		rootSE;
	public  GameObject		rootBGM;
	public  GameObject		rootVOICE;
	public  GameObject		rootMULTIVOICE;
	
	/// <summary>
	/// Indexed by (int)eAUDIOTYPE, so it needs one entry per enum value in order: SE 0, BGM 1,
	/// VOICE 2, MULTI_VOICE 3.
	/// </summary>
	public  List<float>		masterVolume = new List<float>();
	/// <summary>
	/// The one BGM source, reused across plays; its type is tagged in Start.
	/// </summary>
	public	HpAudioSource 	sourceBGM;
	/// <summary>
	/// Replaced by a newly created source on every PlayVoice call.
	/// </summary>
	public	HpAudioSource 	sourceVOICE;
	
	
	//Acf、Acbデータ
	private List< HpAudioAcb >  mbrRegisteredAcb = new List< HpAudioAcb >();
    // Acbファイルをキャッシュするためのメモリ領域
    private Dictionary< HpAudioAcb, byte [] > mbrCachedBytes = new Dictionary<HpAudioAcb, byte[]>();

	//************************************************************
	//パブリック関数
	//************************************************************

	///
	/// このコンポーネントの実体
	/// 
	public static HpAudioManager I = null;
	
	///
	/// 各種初期化&実体定義
	/// 
	public void Awake()
	{
		// If several instances wake, the last one to run Awake becomes I.
		I = this;
	}
	
	///
	/// 各種開放&実体破棄
	/// 
	public void OnDestroy()
	{
		I	= null;
	}
	
	/// Use this for initialization
	/// 
	public void Start()
	{
		// Sources assigned in the inspector are tagged here; unassigned ones are skipped.
		if( sourceBGM != null )
		{
			sourceBGM.audioType = eAUDIOTYPE.BGM;
		}
		if( sourceVOICE != null )
		{
			sourceVOICE.audioType = eAUDIOTYPE.VOICE;
		}
	}
	
	/// Update is called once per frame
	/// 
	public void Update()
	{
		
	}
	
	///
	/// 音量を設定
	/// 
	public static void SetVolume( eAUDIOTYPE audioType, float audioVol )
	{
		if( I != null )
		{
			// The slot is chosen by the enum, so setting VOICE writes index 2.
			I.masterVolume[(int)audioType] = audioVol;
		}
	}
	
	///
	/// BGMを再生
	/// 
	public static void PlayBgm( HpAudioAcb pAcb, string pCueName, bool isLoop = false, long lStartMs = 0, float fFadeInTime = 0, 
			HpAnimPlayer.eEASETYPE eEaseType = HpAnimPlayer.eEASETYPE.EASE_OUT, float fEaseVal = 1f )
	{
		if( I != null )
		{
			// The native flag is always false for BGM, and the start offset is passed through.
			I.sourceBGM.FadeIn( pAcb, pCueName, isLoop, false, lStartMs, fFadeInTime, eEaseType, fEaseVal );
		}
	}
	
	///
	/// BGMを準備
	/// 
	public static void PrepareBgm( HpAudioAcb pAcb, string pCueName, long lStartMs = 0 )
	{
		if( I != null )
		{
			I.sourceBGM.Prepare( pAcb, pCueName, false, false, lStartMs );
		}
	}
	
	///
	/// BGMを停止
	/// 
	public static void StopBgm( float fFadeOutTime = 0, HpAnimPlayer.eEASETYPE eEaseType = HpAnimPlayer.eEASETYPE.EASE_OUT, float fEaseVal = 1f )
	{
		if( I != null )
		{
			I.sourceBGM.FadeOut( fFadeOutTime, eEaseType, fEaseVal );
		}
	}
	
	public static void PauseResumeBgm( bool bPause )
	{
		if( I != null )
		{
			if( bPause )
			{
				I.sourceBGM.Pause();
			}else
			{
				I.sourceBGM.Resume();
			}
		}
	}
	
	///
	/// VOICEを再生
	/// 
	public static void PlayVoice( HpAudioAcb pAcb, string pCueName, bool isLoop = false, long lStartMs = 0, float fFadeInTime = 0, 
			HpAnimPlayer.eEASETYPE eEaseType = HpAnimPlayer.eEASETYPE.EASE_OUT, float fEaseVal = 1f )
	{
		if( I != null )
		{
			GameObject pObject = new GameObject();
			HpAudioSource pSource = pObject.AddComponent< HpAudioSource >();
			pSource.audioType = eAUDIOTYPE.VOICE;
			pSource.name = pAcb.cueSheetName + "-" + pCueName;
			if( I.rootVOICE != null )
			{
				pSource.transform.SetParent( I.rootVOICE.transform );
			}
			
			//一応、既存のをVoiceを止める
			if( I.sourceVOICE != null )
			{
				// Only one voice plays at a time: the previous source is stopped and its object
				// destroyed before the new one takes its place.
				I.sourceVOICE.Stop();
				GameObject.Destroy( I.sourceVOICE.gameObject );
			}
			I.sourceVOICE = pSource;
				
			pSource.FadeIn( pAcb, pCueName, isLoop, false, lStartMs, fFadeInTime, eEaseType, fEaseVal );
		}
	}
			
	///
	/// VOICEを停止
	/// 
	public static void StopVoice( float fFadeOutTime = 0, HpAnimPlayer.eEASETYPE eEaseType = HpAnimPlayer.eEASETYPE.EASE_OUT, float fEaseVal = 1f )
	{
		if( I != null )
		{
			I.sourceVOICE.FadeOut( fFadeOutTime, eEaseType, fEaseVal );
		}
	}
	
	public static void PauseResumeVoice( bool bPause )
	{
		if( I != null )
		{
			if( bPause )
			{
				I.sourceVOICE.Pause();
			}else
			{
				I.sourceVOICE.Resume();
			}
		}
	}
	
	
	///
	/// SEを再生
	/// 
	public static HpAudioSource PlaySe( HpAudioAcb pAcb, string pCueName, bool isLoop = false, bool isNative = false, float fFadeInTime = 0,
			HpAnimPlayer.eEASETYPE eEaseType = HpAnimPlayer.eEASETYPE.EASE_OUT, float fEaseVal = 1f )
	{
		if( I != null )
		{
			// When SE volume is zero or below, no object is created and null is returned, so
			// callers must handle null.
			if( I.masterVolume[(int)eAUDIOTYPE.SE] <= 0 )
			{
				return null;
			}
			
			GameObject pObject = new GameObject();
			HpAudioSource pSource = pObject.AddComponent< HpAudioSource >();
			pSource.audioType = eAUDIOTYPE.SE;
			pSource.name = pAcb.cueSheetName + "-" + pCueName;
			if( I.rootSE != null )
			{
				pSource.transform.SetParent( I.rootSE.transform );
			}
			
			// SE always starts from offset 0; the native flag is used only here.
			pSource.FadeIn( pAcb, pCueName, isLoop, isNative, 0, fFadeInTime, eEaseType, fEaseVal );
			return pSource;
		}
		return null;
	}
			
	///
	/// SEを停止
	/// 
	public static void StopSe( HpAudioSource pSource, float fFadeOutTime = 0, HpAnimPlayer.eEASETYPE eEaseType = HpAnimPlayer.eEASETYPE.EASE_OUT, float fEaseVal = 1f )
	{
		if( I != null )
		{
			if( pSource != null )
			{
				pSource.FadeOut( fFadeOutTime, eEaseType, fEaseVal );
			}
		}
	}
	
	///
	/// SEを停止
	/// 
	public static void StopSe( float fFadeOutTime = 0, HpAnimPlayer.eEASETYPE eEaseType = HpAnimPlayer.eEASETYPE.EASE_OUT, float fEaseVal = 1f )
	{
		if( I != null )
		{
			// Only sources parented under rootSE are reached; ones created while rootSE was null
			// are not faded.
			for( int i = 0; i < I.rootSE.transform.childCount; ++ i )
			{
				Transform pObject = I.rootSE.transform.GetChild(i);
				HpAudioSource pSource = pObject.GetComponent< HpAudioSource > ();
				if( pSource != null )
				{
					pSource.FadeOut( fFadeOutTime, eEaseType, fEaseVal );
				}
			}
		}
	}
	
	public static void PauseResumeSe( HpAudioSource pSource, bool bPause )
	{
		if( I != null )
		{
			if( pSource != null )
			{
				if( bPause )
				{
					pSource.Pause();
				}else
				{
					pSource.Resume();
				}
			}
		}
	}
	
	public static void PauseResumeSe( bool bPause )
	{
		if( I != null )
		{
			for( int i = 0; i < I.rootSE.transform.childCount; ++ i )
			{
				Transform pObject = I.rootSE.transform.GetChild(i);
				HpAudioSource pSource = pObject.GetComponent< HpAudioSource > ();
				if( pSource != null )
				{
					if( bPause )
					{
						pSource.Pause();
					}else
					{
						pSource.Resume();
					}
				}
			}
		}
	}

	///
	/// MULTIVOICEを再生
	/// 
	public static HpAudioSource PlayMultiVoice( HpAudioAcb pAcb, string pCueName, bool isLoop = false, long lStartMs = 0, float fFadeInTime = 0, 
	                                          HpAnimPlayer.eEASETYPE eEaseType = HpAnimPlayer.eEASETYPE.EASE_OUT, float fEaseVal = 1f )
	{
		if( I != null )
		{
			// Multi-voice is gated by the VOICE volume slot, index 2, not MULTI_VOICE.
			if( I.masterVolume[(int)eAUDIOTYPE.VOICE] <= 0 )
			{
				return null;
			}
			
			GameObject pObject = new GameObject();
			HpAudioSource pSource = pObject.AddComponent< HpAudioSource >();
			pSource.audioType = eAUDIOTYPE.MULTI_VOICE;
			pSource.name = pAcb.cueSheetName + "-" + pCueName;
			if( I.rootMULTIVOICE != null )
			{
				pSource.transform.SetParent( I.rootMULTIVOICE.transform );
			}
			
			pSource.FadeIn( pAcb, pCueName, isLoop, false, lStartMs, fFadeInTime, eEaseType, fEaseVal );
			return pSource;
		}
		return null;
	}
	
	///
	/// MULTIVOICEを停止
	/// 
	public static void StopMultiVoice( HpAudioSource pSource, float fFadeOutTime = 0, HpAnimPlayer.eEASETYPE eEaseType = HpAnimPlayer.eEASETYPE.EASE_OUT, float fEaseVal = 1f )
	{
		if( I != null )
		{
			if( pSource != null )
			{
				pSource.FadeOut( fFadeOutTime, eEaseType, fEaseVal );
			}
		}
	}
	
	///
	/// MULTIVOICEを停止
	/// 
	public static void StopMultiVoice( float fFadeOutTime = 0, HpAnimPlayer.eEASETYPE eEaseType = HpAnimPlayer.eEASETYPE.EASE_OUT, float fEaseVal = 1f )
	{
		if( I != null )
		{
			for( int i = 0; i < I.rootMULTIVOICE.transform.childCount; ++ i )
			{
				Transform pObject = I.rootMULTIVOICE.transform.GetChild(i);
				HpAudioSource pSource = pObject.GetComponent< HpAudioSource > ();
				if( pSource != null )
				{
					pSource.FadeOut( fFadeOutTime, eEaseType, fEaseVal );
				}
			}
		}
	}
	
	public static void PauseResumeMultiVoice( HpAudioSource pSource, bool bPause )
	{
		if( I != null )
		{
			if( pSource != null )
			{
				if( bPause )
				{
					pSource.Pause();
				}else
				{
					pSource.Resume();
				}
			}
		}
	}
	
	public static void PauseResumeMultiVoice( bool bPause )
	{
		if( I != null )
		{
			for( int i = 0; i < I.rootMULTIVOICE.transform.childCount; ++ i )
			{
				Transform pObject = I.rootMULTIVOICE.transform.GetChild(i);
				HpAudioSource pSource = pObject.GetComponent< HpAudioSource > ();
				if( pSource != null )
				{
					if( bPause )
					{
						pSource.Pause();
					}else
					{
						pSource.Resume();
					}
				}
			}
		}
	}


    /// <summary>
    /// The fade time applies only to BGM; SE and voice start without a fade, and any other sound
    /// type plays nothing.
    /// </summary>
    public static void PlayByCharagekiSoundType( Ixvevo.CommonDef.eSOUNDTYPE eSoundType, HpAudioAcb pAcb, string pCueName, bool isLoop = false, float fFadeTime = 0 )
	{
		if( eSoundType == Ixvevo.CommonDef.eSOUNDTYPE.BGM )
		{
			HpAudioManager.PlayBgm( pAcb, pCueName, isLoop, 0, fFadeTime, HpAnimPlayer.eEASETYPE.EASE_OUT, 1f );
		}
		
		if( eSoundType == Ixvevo.CommonDef.eSOUNDTYPE.SE )
		{
			HpAudioManager.PlaySe( pAcb, pCueName, isLoop, false, 0, HpAnimPlayer.eEASETYPE.EASE_OUT, 1f );
		}

		if( eSoundType == Ixvevo.CommonDef.eSOUNDTYPE.VOICE )
		{
			HpAudioManager.PlayVoice( pAcb, pCueName, isLoop, 0, 0, HpAnimPlayer.eEASETYPE.EASE_OUT, 1f );
		}
	}
	
    public static void StopByCharagekiSoundType( Ixvevo.CommonDef.eSOUNDTYPE eSoundType, float fFadeTime = 0f )
	{
		if( eSoundType == Ixvevo.CommonDef.eSOUNDTYPE.BGM )
		{
			// Only BGM uses the given fade time; SE and voice stop with zero fade and EASE_IN.
			HpAudioManager.StopBgm( fFadeTime, HpAnimPlayer.eEASETYPE.EASE_IN, 1f );
		}
		
		if( eSoundType == Ixvevo.CommonDef.eSOUNDTYPE.SE )
		{
			// The overload without a source is used, so every SE under rootSE fades out.
			HpAudioManager.StopSe( 0, HpAnimPlayer.eEASETYPE.EASE_IN, 1f );
		}
		
		if( eSoundType == Ixvevo.CommonDef.eSOUNDTYPE.VOICE )
		{
			HpAudioManager.StopVoice( 0, HpAnimPlayer.eEASETYPE.EASE_IN, 1f );
		}
	}

	///
	/// ACFのデータを読み込む
	/// 
	public static void Initialize( string pACFpath )
	{
		// The old ACF is unregistered first, which also unloads every ACB loaded under it.
		if( I.theCriAtom != null )
		{
			UnregisterAcf();

			//以下ATOMのソースを参照して作った
			CriAtomEx.RegisterAcf( null, pACFpath );
			I.theCriAtom.acfFile = pACFpath;
		}
	}
	
	///
	/// ACFのデータを解除する
	/// 
	private static void UnregisterAcf()
	{
		// An empty acfFile means no ACF is registered, so there is nothing to unload.
		if( I.theCriAtom != null && I.theCriAtom.acfFile != string.Empty )
		{
			I.theCriAtom.acfFile = string.Empty;
			
			// The list is copied because UnloadAudioData removes each item from mbrRegisteredAcb,
			// which would shift indices if that list were walked directly.
			List< HpAudioAcb > pList = new List< HpAudioAcb >();
			for( int i = 0; i < I.mbrRegisteredAcb.Count; ++ i )
			{
				pList.Add( I.mbrRegisteredAcb[i] );
			}
			for( int i = 0; i < pList.Count; ++ i )
			{
				UnloadAudioData( pList[i] );
			}
			CriAtomEx.UnregisterAcf();
		}
	}
	
	// Adds a cue sheet (based on Atom.AddCueSheet in CriMW.CriAtomEx.cs)
	private static void CriAtom_AddCueSheet(CriAtom pAtom, string pSheetName, CriAtomExAcb pAcbFile)
	{
		if( pAtom != null )
		{
			//CriAtomCueSheetクラスを初期化
			CriAtomCueSheet[] pNewSheets = new CriAtomCueSheet[pAtom.cueSheets.Length + 1];
			// The array grows by one with the old sheets copied in, so with 3 sheets the new one
			// lands at index 3.
			pAtom.cueSheets.CopyTo(pNewSheets, 0);
			pAtom.cueSheets = pNewSheets;
			
			CriAtomCueSheet pSheet = new CriAtomCueSheet();
			pAtom.cueSheets[pAtom.cueSheets.Length - 1] = pSheet;
			
			//パラメータ設定
			pSheet.name  = pSheetName;
			pSheet.acbFile = "-LOADED-";    //待ってる他のスクリプト処理があるから "" にするとブレイクする
			pSheet.awbFile = "-LOADED-";    //待ってる他のスクリプト処理があるから "" にするとブレイクする
			// The ACB object is attached only in play mode.
			if (Application.isPlaying) pSheet.acb = pAcbFile;
		}
	}

	///
	/// ACBのデータを読み込む
	/// 
	public static HpAudioAcb LoadAcbData( string pAcbPath, string pAwbPath = "" )
	{
		// The sheet name is the file name without extension, so "bgm/title.acb" becomes "title";
		// this name is the key used by GetAcb and RemoveCueSheet.
		string pSheetName = Path.GetFileNameWithoutExtension(pAcbPath);
		CriAtomExAcb pAcbFile = null;
		pAcbFile = CriAtomExAcb.LoadAcbFile(null, pAcbPath, pAwbPath);
		
		CriAtom_AddCueSheet(I.theCriAtom, pSheetName, pAcbFile );
		
		// The wrapper gets the ACB the CriAtom returns for the sheet name, not pAcbFile directly.
		HpAudioAcb pData = new HpAudioAcb( CriAtom.GetAcb(pSheetName), pSheetName );
        I.mbrRegisteredAcb.Add( pData );
		return pData;
	}

    public static HpAudioAcb LoadAcbData(string pAcbSheetName, byte[] pAcbInBytes, string pAwbPath = "")
    {
        string pSheetName = Path.GetFileNameWithoutExtension(pAcbSheetName);
        CriAtomExAcb pAcbFile = null;

        pAcbFile = CriAtomExAcb.LoadAcbData(pAcbInBytes, null, pAwbPath);

        CriAtom_AddCueSheet(I.theCriAtom, pSheetName, pAcbFile);
        
        // Passing true marks the wrapper as loaded from in-memory bytes.
        HpAudioAcb pData = new HpAudioAcb(CriAtom.GetAcb(pSheetName), pSheetName, true);
        I.mbrRegisteredAcb.Add(pData);

        // キャッシュしているデータを残す
        I.mbrCachedBytes[pData] = pAcbInBytes;

        return pData;
    }
	
	
	///
	/// ACBのデータを解除する
	/// 
	public static void UnloadAudioData( HpAudioAcb pAcbData )
	{
		// The cue sheet is removed by name before the wrapper leaves tracking; Destroy(false) then
		// clears the wrapper without calling Dispose on the ACB.
		CriAtom.RemoveCueSheet( pAcbData.cueSheetName );
        I.mbrRegisteredAcb.Remove( pAcbData );

        if(I.mbrCachedBytes.ContainsKey(pAcbData))
        {
            I.mbrCachedBytes.Remove(pAcbData);
        }

		pAcbData.Destroy( false );
		// This clears only the local parameter; the caller's reference is unchanged.
		pAcbData = null;
	}
}
