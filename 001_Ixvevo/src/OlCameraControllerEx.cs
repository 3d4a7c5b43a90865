/*
 * Wraps OlCameraCommon in a component that ties camera behavior to the performance state reported
 * by OmniLiveManager. The static Create methods set the camera's field of view and clip planes,
 * reuse or add this component on the animated object and initialize the shared camera logic. The
 * owner calls MainUpdate each frame. It corrects a non-positive field of view and advances any
 * field-of-view tween. Only in the DANCE state does it let camera work run, enable depth of field
 * if requested and push the character offset; outside DANCE, camera updates and depth of field are
 * switched off.
 */
using UnityEngine;

/// <summary>
/// Holds requested effects, which _InternalEnableCameraFX applies only while in DANCE.
/// </summary>
public class OlCameraFxFlag
{
	public bool bEnableDOF;

	public OlCameraFxFlag()
	{
	}
}

public class OlCameraControllerEx : MonoBehaviour
{
	//--------------------------------------
	//
	//--------------------------------------
	public Camera theActualCamera;	//actual camera

	OlCameraCommon m_pCameraCommon = new OlCameraCommon();

	/// <summary>
	/// Kept apart from the camera so that tweens continue from it even while it is not being
	/// applied.
	/// </summary>
	float m_fCamPersNow = OlDef.s_CAMERAPERS;
	OlValueAnimator m_pValAnimPers = new OlValueAnimator();

	bool m_bAllowCamOffset;

	OlCameraFxFlag m_pCameraFxFlags = new OlCameraFxFlag();
	
	OlCameraDOF m_pCameraFx_DOF = new OlCameraDOF();

	Vector3 m_vOffsetCharaPos = Vector3.zero;
	float m_fOffsetCharaHeightScale = 1f;

	//--------------------------------------
	//
	//--------------------------------------
	public void Start()
	{
	}

	public void MainUpdate()
	{
		_FixUnityBug_CameraFOV();

		//パフォーマンス状態
		var eStateNow = OmniLiveManager.I.InternalGetPerformState();

		if (!m_pValAnimPers.IsEnd())
		{
			m_pValAnimPers.MainUpdate();
			// Outside DANCE the tween still advances and m_fCamPersNow changes, but the cached
			// camera value is not updated.
			_UpdatePers_ByValAnim(eStateNow == OlDef.ePERFORMSTATE.DANCE);
		}

		_ProcessAnimationState();


		//カメラワークの更新は、Animation Update の前で良いように調整する。
		m_pCameraCommon.MainUpdate();

		//パフォーマンス状態
		var ePerformState = OmniLiveManager.I.InternalGetPerformState();
		if (ePerformState == OlDef.ePERFORMSTATE.DANCE)
		{
			_ProcessCameraOffset();
		}
	}

	void _FixUnityBug_CameraFOV()
	{
		//先天的なバグが存在しているようだ。
		if (theActualCamera != null)
		{
			if(theActualCamera.fieldOfView <= 0f)
			{
				theActualCamera.fieldOfView = OlDef.s_CAMERAPERS;
			}
		}
	}

	void _ProcessAnimationState()
	{
		var ePerformStateNow = OmniLiveManager.I.InternalGetPerformState();
		var ePerformStatePrev = OmniLiveManager.I.InternalGetPerformStatePrev();

		// On entering DANCE, the latest field of view is reapplied, picking up any tween progress
		// made outside DANCE.
		if (ePerformStatePrev != OlDef.ePERFORMSTATE.DANCE && ePerformStateNow == OlDef.ePERFORMSTATE.DANCE)
		{
			SetCameraPerspective(m_fCamPersNow);
		}

		if (ePerformStateNow == OlDef.ePERFORMSTATE.DANCE)
		{
			m_pCameraCommon.EnableCamUpdate(true);

			// パース
			if (!m_pValAnimPers.IsEnd())
			{
				_UpdatePers_ByValAnim(true);
			}

			//カメラ FX
			_InternalEnableCameraFX();
		}
		else
		{
			m_pCameraCommon.EnableCamUpdate(false);

			//カメラ FX
			_InternalDisableCameraFX();
		}
	}

	void _ProcessCameraOffset()
	{
		m_pCameraCommon.SetCameraOffsetParam(m_bAllowCamOffset, m_vOffsetCharaPos, m_fOffsetCharaHeightScale);
	}

	void _UpdatePers_ByValAnim(bool bUpdateCamera)
	{
		m_fCamPersNow = m_pValAnimPers.GetResultFloat();

		if (bUpdateCamera)
		{
			SetCameraPerspective(m_fCamPersNow);
		}
	}

	static OlCameraControllerEx InternalCreateCameraController(Camera pCam, Animation pLegacyAnim)
	{
		// Reuses an existing controller on the animated object, so repeated create calls return
		// the same component and re-initialize it.
		OlCameraControllerEx pResult = pLegacyAnim.gameObject.GetComponent<OlCameraControllerEx>();
		if (pResult == null)
		{
			pResult = pLegacyAnim.gameObject.AddComponent<OlCameraControllerEx>();
		}

		pResult.theActualCamera = pCam;

		return pResult;
	}

	//--------------------------------------
	//
	//--------------------------------------
	public static OlCameraControllerEx CreateCameraController_ByCamPosTarget(Camera pCam, Animation pLegacyAnim, string pBoneNameForPos, string pBoneNameForTarget)
	{
		//カメラ宣言時に入ってこない場合があるので、ここでも入れておく。
		pCam.fieldOfView = OlDef.s_CAMERAPERS;
		pCam.nearClipPlane = OlDef.s_CAMERA_PERS_NEARFAR.x;
		pCam.farClipPlane = OlDef.s_CAMERA_PERS_NEARFAR.y;

		OlCameraControllerEx pResult = InternalCreateCameraController(pCam, pLegacyAnim);
		{
			//現在値を先にセットしておく
			pResult.m_fCamPersNow = OlDef.s_CAMERAPERS;

			// Both create methods always use DIGITAL_LIVE. Init copies the camera's just-set field
			// of view into the cache.
			pResult.m_pCameraCommon.Init_TypePosTarget(pCam, pLegacyAnim, pBoneNameForPos, pBoneNameForTarget, OlCameraCommon.eANIMTYPE.DIGITAL_LIVE);
		}
		return pResult;
	}

	/// <summary>
	/// カメラだけ生成して戻す。
	/// </summary>
	/// <returns></returns>
	public static OlCameraControllerEx CreateCameraController_ByCamPosOnly(Camera pCam, Animation pLegacyAnim, string pBoneNameForPos)
	{
		//カメラ宣言時に入ってこない場合があるので、ここでも入れておく。
		pCam.fieldOfView = OlDef.s_CAMERAPERS;
		pCam.nearClipPlane = OlDef.s_CAMERA_PERS_NEARFAR.x;
		pCam.farClipPlane = OlDef.s_CAMERA_PERS_NEARFAR.y;

		OlCameraControllerEx pResult = InternalCreateCameraController(pCam, pLegacyAnim);
		{
			//現在値を先にセットしておく
			pResult.m_fCamPersNow = OlDef.s_CAMERAPERS;

			pResult.m_pCameraCommon.Init_TypePos(pCam, pLegacyAnim, pBoneNameForPos, OlCameraCommon.eANIMTYPE.DIGITAL_LIVE);
		}
		return pResult;
	}

	//Common
	public void SetCameraPerspective(float fPers)
	{
		m_pCameraCommon.SetCameraFieldOfView(fPers);
	}

	public OlAnimationDigital GetCameraAnimDigital()
	{
		return m_pCameraCommon.GetCameraAnimDigital();
	}

	public void EnableCamUpdate(bool bON)
	{
		m_pCameraCommon.EnableCamUpdate(bON);
	}

	public void PlayDanceAnim(float fStartTime = 0f)
	{
		OlAnimationDigital pAnimDigital = m_pCameraCommon.GetCameraAnimDigital();

		// パフォーマンスの状態
		OlDef.ePERFORMSTATE eNowState = OmniLiveManager.I.InternalGetPerformState();

		// Dance 状態の時だけに限定
		if (eNowState == OlDef.ePERFORMSTATE.DANCE)
		{
			pAnimDigital.Play(fStartTime);

			// ForceUpdateAnim is called only when the animation starts past 0.
			if (fStartTime > 0f)
			{
				pAnimDigital.ForceUpdateAnim();
			}
		}
		else
		{
			//Dance 状態でない場合は、再生せず戻す。
		}
	}

	public bool IsAnimEnd()
	{
		OlAnimationDigital pAnimDigital = m_pCameraCommon.GetCameraAnimDigital();
		return pAnimDigital.IsActiveClipEnd();
	}

	public void TweenPers(float fDstPers, float fDuration, bool bEaseInOut, float fVal, bool bOverrideTime = false, float fOverrideTime = 0f)
	{
		//アニメーションをリスタート
		m_pValAnimPers.Animate(m_fCamPersNow, fDstPers, fDuration, bEaseInOut ? OlValueAnimator.eEASETYPE.EASE_IN_OUT : OlValueAnimator.eEASETYPE.EASE_OUT, fVal);

		if (bOverrideTime)
		{
			m_pValAnimPers.SetTimeNow(fOverrideTime);
		}

		// A zero duration or an overridden time is applied at once instead of waiting for the next
		// MainUpdate; the camera value changes only in DANCE.
		if (fDuration <= 0f || bOverrideTime)
		{
			//パフォーマンスの状態
			OlDef.ePERFORMSTATE eNowState = OmniLiveManager.I.InternalGetPerformState();

			//テーブルの値を強制的に更新させる
			_UpdatePers_ByValAnim(eNowState == OlDef.ePERFORMSTATE.DANCE);
		}
	}

	void _InternalEnableCameraFX()
	{
		//DOF
		m_pCameraFx_DOF.SetEnable(m_pCameraFxFlags.bEnableDOF);
	}

	void _InternalDisableCameraFX()
	{
		//DOF
		m_pCameraFx_DOF.SetEnable(false);
	}

	public void DisableCameraFx()
	{
		// Clears only the request; the effect goes off at the next MainUpdate in DANCE, and
		// outside DANCE it is already off.
		m_pCameraFxFlags.bEnableDOF = false;
	}

	public void InitCameraFx_DOF(Transform pTransformForDofFocus)
	{
		//DOF
		m_pCameraFx_DOF.Init(theActualCamera, pTransformForDofFocus);
		// Starts disabled. EnableCameraFx_DOF only sets the request, and MainUpdate turns the
		// effect on while in DANCE.
		m_pCameraFx_DOF.SetEnable(false);
	}

	public void EnableCameraFx_DOF(float fFocal, float fBlur)
	{
		m_pCameraFxFlags.bEnableDOF = true;

		m_pCameraFx_DOF.SetParam(fFocal, fBlur);
	}

	//top processing バグ 取り回し
	public void SetCamOffsetParam(bool bON, Vector3 vCharaPos, float fCharaHeightScale)
	{
		// Stored here and forwarded to OlCameraCommon by MainUpdate, only while in DANCE.
		m_bAllowCamOffset = bON;
		m_vOffsetCharaPos = vCharaPos;
		m_fOffsetCharaHeightScale = fCharaHeightScale;
	}
}
