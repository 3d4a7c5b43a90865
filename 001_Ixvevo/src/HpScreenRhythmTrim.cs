using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// リズムタッチ専用 リズムとりゲーム画面.
/// </summary>
public class HpScreenRhythmTrim : MonoBehaviour
{
	/// <summary>Common BPM.</summary>
	private const int c_sBPM = 100;
	/// <summary>Fadeout duration.</summary>
	private const float c_BGM_FADEOUT_TIME = 0.3f;
	/// <summary>Default tap SE.</summary>
	private const string c_SE_TAP = "ui_live_01_stap_perfect";

	/// <summary>Max beats.</summary>
	private const int c_sBEATS_MAX = 16;

	/// <summary>The instance.</summary>
	public static HpScreenRhythmTrim	I					= null;

	/// <summary>Callback OnOk.</summary>
	private static System.Action<int>	s_ON_OK				= null;

	/// <summary>The screen.</summary>
	public	HpScreen		thisScreen			= null;
	/// <summary>The tap eff.</summary>
	public	Animator		tapEff				= null;
	/// <summary>The defatul latency.</summary>
	public	float			defaultLatency		= 0.0f;
	/// <summary>The dialog timing adjust.</summary>
	public	GameObject		dialogTimingAdjust	= null;
	/// <summary>The yes button.</summary>
	public	HpButtonEX		dialogBtnYes		= null;
	/// <summary>The no button.</summary>
	public	HpButtonEX		dialogBtnNo			= null;
	/// <summary>The notes effect.</summary>
	public	Animator		dialogNotesEffect	= null;

	// Fields.
	/// <summary>The trim sec.</summary>
	private float						mbrTrimSec				= 0.0f;
	/// <summary>The accumulated time.</summary>
	private float						mbrNowTime				= 0.0f;
	/// <summary>The beat count.</summary>
	private int							mbrBeatCount			= -1;
	/// <summary>Flag of playing guide.</summary>
	private bool						mbrGuideStarted			= false;
	/// <summary>The tap eff states.</summary>
	private List<string>				mbrTapEffStates			= new List<string>()
	{
		"perfect1", "perfect2", "perfect3"
	};
	/// <summary>Flag of finishing guide.</summary>
	private bool						mbrFinished				= false;
	/// <summary>And an acb/awb data.</summary>
	private HpAudioAcb					mbrAcbData				= null;
	/// <summary>The SE acb/awb data.</summary>
	private HpAudioAcb					mbrAcbDataSE			= null;
	/// <summary>The tap timing history.</summary>
	private List <long>					mbrTapTimingHistory		= null;

	// Properties.
	/// <summary>
	/// The return screen.
	/// </summary>
	private static HpDef.eSCREENPATHTYPE		s_PREV_SCREEN		= HpDef.eSCREENPATHTYPE.MENU;

	/// <summary>
	/// Set the return screen.
	/// </summary>
	/// <param name="eScreen">E screen.</param>
	public static void SetPrevScreen(HpDef.eSCREENPATHTYPE eScreen)
	{
		s_PREV_SCREEN		= eScreen;
	}

	/// <summary>
	/// Sets the call back on screen exit.
	/// </summary>
	/// <param name="cbOnOK">Callback on OK.</param>
	public static void SetCallback(System.Action<int> cbOnOK)
	{
		s_ON_OK				= cbOnOK;
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	public void	Awake()
	{
		I	= this;
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	public void OnDestroy()
	{
		I		= null;

		// Both audio banks are unloaded here, and the return screen and callback are reset so a
		// later visit does not inherit stale values.
		if (mbrAcbDataSE != null)
		{
			HpAudioManager.UnloadAudioData(mbrAcbDataSE);
			mbrAcbDataSE	= null;
		}

		if(mbrAcbData != null)
		{
			HpAudioManager.UnloadAudioData(mbrAcbData);
			mbrAcbData		= null; 
		}

		s_PREV_SCREEN				= HpDef.eSCREENPATHTYPE.MENU;
		s_ON_OK						= null;

		// Undoes the LIVE volume profile set while the guide plays.
		HpUIAudioPlayer.SetVolumeSetting(HpUIAudioPlayer.eVOLUME_TYPE.OUTGAME);
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{

		_ErrorCheck();

		// Stop BGM.
		HpUIAudioPlayer.StopBgm(c_BGM_FADEOUT_TIME);

		dialogBtnNo.enabled = true;
		dialogBtnYes.enabled = true;

		dialogBtnNo.OnClickUp(OnDialogNo);
		dialogBtnYes.OnClickUp(OnDialogYes);

		// xbox360コントローラのBボタンで、所属するシーンのOnBackKeyPressedメソッドを実行するように指定
		thisScreen.OnBackKeyPressed(OnDialogNo);

		// new
		mbrTapTimingHistory			= new List<long>();

		string	sSePath				= HpDef.s_ASSETS_CST_FILE_PATH + HpDef.s_PATH_AUDIO + HpAcbManager.s_RHYTHM_SE_NAME + ".acb";
		mbrAcbDataSE			= HpAudioManager.LoadAcbData(sSePath, string.Empty);

		TextAsset	pAcbAsset	= (TextAsset)Resources.Load("DATA/rhythm_trim/trim_BGM.acb");
		TextAsset	pAwbAssset	= (TextAsset)Resources.Load("DATA/rhythm_trim/trim_BGM.awb");

		string				sDataPath			= Application.persistentDataPath;
		string				sAcbPath			= sDataPath + "/bpm100_acb";
		string				sAwbPath			= sDataPath + "/bpm100_awb";

		// The bundled audio is written out to persistentDataPath because the loader on PC reads
		// from file paths; each Start overwrites the previous copies.
		System.IO.File.WriteAllBytes(sAcbPath, pAcbAsset.bytes);
		System.IO.File.WriteAllBytes(sAwbPath, pAwbAssset.bytes);

		// PC版はファイルからじゃないとロードできない
		mbrAcbData				= HpAudioManager.LoadAcbData(sAcbPath, sAwbPath);
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void	Update()
	{
		if (dialogTimingAdjust.activeSelf)
		{
			_UpdateDialogOpen();
		}
		else
		{
			_UpdateDialogClose();
		}
	}

	/// <summary>
	/// Executes the ok event.
	/// </summary>
	public void OnOk()
	{
		// The average is truncated toward zero before it is handed back, so -12.7 ms becomes -12;
		// s_ON_OK must have been set, since OnDestroy clears it and it is invoked without a null
		// check.
		s_ON_OK((int)mbrTrimSec);

		HpAudioManager.StopBgm(0.0f, HpAnimPlayer.eEASETYPE.EASE_IN, 1.0f);

		HpUIManager.ReqScreen(s_PREV_SCREEN, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	}

	/// <summary>
	/// Executes the tap event.
	/// </summary>
	public void OnTap()
	{
		// タップタイミングを取得
		if (HpAudioManager.I.sourceBGM.IsPlayingBGM())
		{
			long numPlayed			= 0L;
			int	 nOutputFreq		= 0;

			HpAudioManager.I.sourceBGM.GetPlayback().GetNumPlayedSamples(out numPlayed, out nOutputFreq);

			// Taps are stored only when the playback reports a positive output frequency, so taps
			// during silence or before playback never enter the average.
			if (0 < nOutputFreq)
			{
				mbrTapTimingHistory.Add(numPlayed);
			}
		}

		{
			float			fTrimSecSum	= 0.0f;

			mbrTapTimingHistory.ForEach((long e) =>
			{
				// ズレ(サンプル単位)
				long		 sample_one_period		= (long)OrDef.s_sSampleRate * 60L / (long)c_sBPM;	// 一拍が何サンプルか
				long		 sample_offset_between	= e / sample_one_period;							// 一つ前の拍
				long		 sample_offset			= e - sample_offset_between * sample_one_period;	// 一つ前とのズレ
				long		 sample_offset_next		= e - (sample_offset_between + 1) * sample_one_period;	// 次とのズレ

				// 最も近い拍を踏んでいる場合は、ずれが小さい方を採用する
				long		 sample_abs_offset		= System.Math.Abs(sample_offset);
				long		 sample_abs_offset_next	= System.Math.Abs(sample_offset_next);

				// The nearer beat wins, so the offset is positive when the tap lands late and
				// negative when it lands early; in the example 1200 samples is chosen, giving +25
				// ms at 48000 Hz.
				long		 sample_offset_use		= (sample_abs_offset < sample_abs_offset_next) ? sample_offset : sample_offset_next;

				// ズレ(ms単位) = 1000 * ズレ(サンプル単位) / sample_rate
				float		 msec_offset_sum		= 1000f * (float)sample_offset_use / OrDef.s_sSampleRate;

				fTrimSecSum							= fTrimSecSum + msec_offset_sum;
			});

			// The result is the mean over every tap recorded so far, recomputed on each tap; if no
			// tap has been recorded yet the count is zero and the float division yields NaN rather
			// than throwing.
			mbrTrimSec	= fTrimSecSum / (float)(mbrTapTimingHistory.Count);
		}

		// タップ演出
		tapEff.gameObject.SetActive(true);
		int		rndIndex	= Random.Range(0, mbrTapEffStates.Count);
		tapEff.Play(mbrTapEffStates[rndIndex]);

		// タップSE	
		HpAudioManager.PlaySe(mbrAcbDataSE, c_SE_TAP, false, true, 0.0f, HpAnimPlayer.eEASETYPE.EASE_OUT, 1.0f);
	}


	/// <summary>
	/// Executes the dialog yes event.
	/// </summary>
	public void OnDialogYes()
	{
		HpAudioManager.StopBgm(0.0f, HpAnimPlayer.eEASETYPE.EASE_IN, 1.0f);

		// Closing the dialog switches Update to the tap-recording branch, and the track restarts
		// from the beginning for measuring.
		dialogTimingAdjust.SetActive(false);

		string			cueName		= mbrAcbData.cueNameList[0];

		HpAudioManager.PlayBgm(mbrAcbData, cueName, false, 0, 0.0f, HpAnimPlayer.eEASETYPE.EASE_OUT, 1.0f);
	}

	/// <summary>
	/// Executes the dialog no event.
	/// </summary>
	public void OnDialogNo()
	{
		HpAudioManager.StopBgm(0.0f, HpAnimPlayer.eEASETYPE.EASE_IN, 1.0f);

		HpUIManager.ReqScreen(s_PREV_SCREEN, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	}

	/// <summary>
	/// Errors the check.
	/// </summary>
	private void _ErrorCheck()
	{
	}

	/// <summary>
	/// Converts the mouse position to world.
	/// </summary>
	/// <returns>the mouse position to world.</returns>
	private Vector3 _ConvertMousePositionToWorld()
	{
		Canvas	pCanvas		= HpUIManager.I.mainCanvas;
		Camera	pCamera		= pCanvas.worldCamera;

		Vector3	vecPos = Input.mousePosition;
		// The z distance from camera to canvas is what ScreenToWorldPoint needs to land on the
		// canvas plane.
		vecPos.z = pCanvas.transform.position.z - pCamera.transform.position.z;

		Vector3	vecPosResult	= pCamera.ScreenToWorldPoint(vecPos);
		vecPosResult.z			= pCanvas.transform.position.z;

		return vecPosResult;
	}

	/// <summary>
	/// Updates the dialog open.
	/// </summary>
	private void _UpdateDialogOpen()
	{
		// BGM再生開始
		if (!mbrGuideStarted && HpAudioManager.I.sourceBGM.IsStopBGM())
		{
			mbrGuideStarted		= true;
			mbrNowTime			= 0.0f;

			// 擬似的にライブ中として設定
			HpUIAudioPlayer.SetVolumeSetting(HpUIAudioPlayer.eVOLUME_TYPE.LIVE);

			string	cueName		= mbrAcbData.cueNameList[0];

			HpAudioManager.PlayBgm(mbrAcbData, cueName, false, 0, 0.0f, HpAnimPlayer.eEASETYPE.EASE_OUT, 1.0f);
		}

		// 演出
		if (mbrGuideStarted)
		{
			mbrNowTime		+= Time.deltaTime;

			// The guide beat index subtracts defaultLatency, which is in milliseconds; with 200 ms
			// latency beat 0 starts at 0.2 s and each later beat follows 0.6 s after the previous
			// one.
			int		beatIndex		= (int)( (mbrNowTime - (defaultLatency / 1000.0f)) * (float)(c_sBPM) / 60.0f);
			// mbrBeatCount starts at -1 so beat 0 is reached once; a frame that skips several
			// beats jumps straight to the newest one.
			if (mbrBeatCount < beatIndex)
			{
				// 拍進行
				mbrBeatCount		= beatIndex;

				// Only odd beats up to c_sBEATS_MAX flash the notes effect, giving eight flashes
				// over the sixteen-beat guide.
				if (1 == (beatIndex % 2) && beatIndex <= c_sBEATS_MAX)
				{
					dialogNotesEffect.gameObject.SetActive(true);

					int		rndIndex	= Random.Range(0, mbrTapEffStates.Count);
					dialogNotesEffect.Play(mbrTapEffStates[rndIndex]);					
				}
			}
		}
	}

	/// <summary>
	/// Updates the dialog close.
	/// </summary>
	private void _UpdateDialogClose()
	{
		// マウスの左クリックで反応 
		if (Input.GetMouseButtonDown(0))
		{
			OnTap();
		}

		// オーディオの再生終了判定
		bool	isPlayEndBGM		= HpAudioManager.I.sourceBGM.IsPlayEndBGM();
		// mbrFinished makes OnOk fire exactly once when the track ends.
		if (!mbrFinished && isPlayEndBGM)
		{
			mbrFinished		= true;
			OnOk();
		}
	}
}
