/*
 * Performs the auto-live screen's loading one step per call of CbOnLoading; the WAIT states poll,
 * so the method is meant to be called repeatedly. InitState and SetLoadingParams must both run
 * before the first call. The first step checks for a saved request. If it belongs to the
 * in-session event, the skip callback runs; a request from another event is removed. Then asset
 * bundles are requested and awaited, the song BGM is requested, and the effect manager is
 * initialized. Each of these ends in FINISH, which ends loading.
 */
using System;
using UnityEngine;

public class HpScreenCycleAutoLiveLoader : MonoBehaviour
{
    private const int c_DUMMY_ID_FOR_LOAD_ASSET = 1;
    
    enum eSTATE
    {
        IDLE,
        INTERRUPTION_DATA_CHECK,
        LOAD_ASSETBUNDLE,
        WAIT_LOAD_ASSETBUNDLE,
        LOAD_SONG,
        WAIT_LOAD_SONG,
        INIT_EFFECT_MGR,
        WAIT_INIT_EFFECT_MGR,
        FINISH,
    }

    [SerializeField]
    private HpCycleAutoLiveEffectManager autoLiveEffect;

    private eSTATE mbrState = eSTATE.IDLE;
    private UInt64 mbrDeckId = 0;
    private int mbrSongDifficultyId = 0;
    private Action mbrSkipLive;

    public void SetLoadingParams(UInt64 uDeckId, int sSongDifficultyId, Action pSkipLive)
    {
        mbrDeckId = uDeckId;
        mbrSongDifficultyId = sSongDifficultyId;
        mbrSkipLive = pSkipLive;
    }

    public void InitState()
    {
        mbrState = eSTATE.INTERRUPTION_DATA_CHECK;
    }
    
    public void CbOnLoading()
    {
        switch (mbrState)
        {
            case eSTATE.INTERRUPTION_DATA_CHECK:
                // When the skip callback runs, the state stays at this check, so any later call
                // repeats it.
                bool isStoredDataExistLocal = HpScreenCycleAutoLiveDataStore.HasInterruptionData();
                if (isStoredDataExistLocal)
                {
                    var sRequestParams = HpScreenCycleAutoLiveDataStore.GetInterruptionData();
				    bool isDataRelatedToCurrentEvent =
                        sRequestParams.cycleId == HpEventContainer.I.GetInSessionEvent().GetData().id;
                    if (isDataRelatedToCurrentEvent)
                    {
                        mbrSkipLive();
                        return;
                    }
                    
                    HpScreenCycleAutoLiveDataStore.RemoveInterruptionData();
                }
                
                mbrState = eSTATE.LOAD_ASSETBUNDLE;
                break;
            
            case eSTATE.LOAD_ASSETBUNDLE:
                // Passes the constant 1 for both leading ids; only the deck id comes from the
                // parameters.
                HpAssetBundleManager.ReqAssetBundleFor2DLive(c_DUMMY_ID_FOR_LOAD_ASSET, c_DUMMY_ID_FOR_LOAD_ASSET, mbrDeckId);
                SetState(eSTATE.WAIT_LOAD_ASSETBUNDLE);
                break;
                
            case eSTATE.WAIT_LOAD_ASSETBUNDLE:
                if (HpAssetBundleManager.IsFinished())
                {
                    SetState(eSTATE.LOAD_SONG);
                }
                break;

            case eSTATE.LOAD_SONG:
                // The completion callback advances the state, so WAIT_LOAD_SONG lasts until the
                // BGM is ready; the third argument is this GameObject's name.
                HpUIAudioPlayer.RequestBgm(HpUIAudioPlayer.eBGM_TYPE.SONG, () =>
                {
                    SetState(eSTATE.INIT_EFFECT_MGR);
                }, name);
                SetState(eSTATE.WAIT_LOAD_SONG);
                break;
                
            case eSTATE.INIT_EFFECT_MGR:
                // Uses the ids given to SetLoadingParams; WAIT_INIT_EFFECT_MGR is left only when
                // the callback sets FINISH.
                autoLiveEffect.Initialize(
                    mbrSongDifficultyId, 
                    mbrDeckId, 
                    () =>
                    {
                        SetState(eSTATE.FINISH);
                    }
                );
                    
                SetState(eSTATE.WAIT_INIT_EFFECT_MGR);
                break;

            case eSTATE.FINISH:
                // FINISH is never left, so each further call sets full progress and ends loading
                // again.
                HpLoadingManager.SetProgress(1.0f, 1.0f);
                HpLoadingManager.EndLoading();
                break;

            case eSTATE.IDLE:
            case eSTATE.WAIT_LOAD_SONG:
            case eSTATE.WAIT_INIT_EFFECT_MGR:
            default:
                break;
        }
    }

    private void SetState(eSTATE eState)
    {
        mbrState = eState;
    }
}
