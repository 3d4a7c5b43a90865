/*
 * Runs the opening screen shown before a challenge, encore or event stage. One of the static
 * SetInputParameter overloads, for marathon or cycle data, must build the stage data set before
 * the screen loads. Awake registers LoadingProcess, which instantiates the opening effect for the
 * stage type, waits for its sprite, then fetches the background sprite and ends loading. Start
 * shows the background, switches the BGM after one second and plays the effect. The screen button
 * skips the effect until it ends, then moves to the preparation screen with the same data set.
 * OnDestroy clears the static data set and the background and unloads voices.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class HpScreenEventStageOpening : MonoBehaviour
{
	public HpScreen					thisScreen;
	public GameObject[]				effectPrefabs;
	public Transform				effectParent;
	public HpButtonEX				reqScreenButton;
	
	private HpEventStageOpeningEffect mbrOpeningEffect = null;
	private Sprite					mbrBackGround = null;

//######################################################################################################################
// <<< MonoBehaviourメソッド [ public ] >>>
#region [ public:Monoメソッド ]
	private void Awake()
	{
		HpLoadingManager.SetLoadingProcessOnAwake(LoadingProcess, true);
	}
	
	private void OnDestroy()
	{
		// Clearing the static reference keeps a later visit from reusing this visit's stage data
		// set.
		s_STAGE_DATA_SET = null;
		HpCommonBgManager.I.HideImageBackground();		
		HpUIAudioPlayer.UnloadAllVoice();
	}
	
	private void Start()
	{
		//--------------------
		// 画面初期設定
		//--------------------
		thisScreen.OnBackKeyPressed( ()=>{} );
		reqScreenButton.OnClickUp(() =>
		{
			// The first tap while the animation runs only skips it. Only a tap after the touch
			// object appears leaves the screen.
			if ( mbrOpeningEffect.IsEndAnimation() )
			{
				HpUIAudioPlayer.StopSe(0.0f, HpAnimPlayer.eEASETYPE.EASE_IN, 1.0f); // /* 手動終了 */
				HpUIAudioPlayer.PlaySe(HpAcbManager.eSE_CUE_ID.UI_PUSH_001, false, false, 0.0f, HpAnimPlayer.eEASETYPE.EASE_OUT, 1.0f);
				ReqScreen();
			}
			else
			{
				mbrOpeningEffect.Skip();
			}
		});



		//--------------------
		// 背景表示：開始
		//--------------------
		HpCommonBgManager.I.ShowImageBackground(mbrBackGround);
		//--------------------
		// BGM再生
		//--------------------
		HpUIAudioPlayer.StopBgm(0.3f);
		HpWait.WaitSeconds(1.0f, () =>  
		{
			if (gameObject != null)
			{
				HpUIAudioPlayer.PlayBgmAfterLoading(HpUIAudioPlayer.eBGM_TYPE.EVENT, gameObject.name, HpAcbManager.eBGM_CUE_ID.BGM0027_EVENTLIVE, true, 0L, 0.3f);
			}
		});
		
		//--------------------
		// エフェクト再生
		//--------------------
		mbrOpeningEffect.Play(null);
		
	}

#region プロセス外から受け取ったパラメータを保存しておく変数を乱暴に書きます。エラーチェックを完璧に行わない
	private static HpChallengeStageDataSet s_STAGE_DATA_SET = null;

	public static void SetInputParameter(HpResponseMarathonUserData pUserData, HpDef.eEVENT_STAGE_TYPE eStageType, int sDeckId = 0, List<HpMotivation> pMotivationList = null)
	{
		// The deck id defaults to 0 and the motivation list to null when the caller omits them.
		s_STAGE_DATA_SET = new HpMarathonChallengeStageDataSet(pUserData, eStageType, sDeckId, pMotivationList);
	}

	public static void SetInputParameter(HpResponseCycleUserData pUserData, HpDef.eEVENT_STAGE_TYPE eStageType, int sDeckId = 0, List<HpMotivation> pMotivationList = null)
	{
		s_STAGE_DATA_SET = new HpCycleChallengeStageDataSet(pUserData, eStageType, sDeckId, pMotivationList);
	}
#endregion

#endregion


//######################################################################################################################
// <<< ローディング処理 [ private ] >>>
#region [ private:ローディング処理 ]
	private void LoadingProcess()
	{
		HpLoadingManager.ShowProgress(false);
		
		//-------------------------
		// 演出の作成
		//-------------------------
		mbrOpeningEffect = CreateOpeningEffect();
		// The loading chain runs in order: effect resource load, then the background sprite
		// request, then EndLoading in that request's callback.
		mbrOpeningEffect.LoadResource(cbDownloadBackgroundSprite, s_STAGE_DATA_SET);
	}
	
	private void cbDownloadBackgroundSprite()
	{
		HpSpriteManager.RequestSprites(new List<string>() { GetBgImagePath() }, (List<Sprite> pSpriteList) =>
		{
			mbrBackGround = pSpriteList[0];
			HpLoadingManager.EndLoading();
			HpLoadingManager.ShowProgress(true);
		}, name);
	
	}
	
	private string GetBgImagePath()
	{
		return s_STAGE_DATA_SET.bgPath;
	}
#endregion
	
//######################################################################################################################
// <<< 演出制御メソッド[ private ] >>>
#region [ private:演出制御メソッド ]

	private HpEventStageOpeningEffect CreateOpeningEffect()
	{
		// The prefab array is indexed by the enum's integer value, so its order must follow
		// eEVENT_STAGE_TYPE.
		GameObject	prefab = effectPrefabs[(int)s_STAGE_DATA_SET.stageType];
		GameObject	obj    = (GameObject)Instantiate(prefab);
		obj.transform.SetParent(effectParent, false);
		obj.SetActive(true);
		
		return obj.GetComponent<HpEventStageOpeningEffect>();
	}
	
	
	private void ReqScreen()
	{
		//------------------------
		// 編成画面に遷移
		//------------------------
		HpScreenChallengeStagePreparation.SetInputParam(s_STAGE_DATA_SET);
		HpUIManager.ReqScreen( HpDef.eSCREENPATHTYPE.EVENT_CHALLENGE_STAGE_PREPARATION, HpLoadingManager.eLOADTYPE.SCREEN_SHORT);
	}

#endregion

}
