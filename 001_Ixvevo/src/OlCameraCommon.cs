/*
 * Drives a Unity camera from bones of an animated object. It either places the camera at one bone
 * and aims it at another, or copies one bone's position and rotation. An Init method stores the
 * camera and bones, attaches an animation component to the animated object and registers a
 * pre-cull callback through OlCameraPreCull. MainUpdate only sets a request flag; the work happens
 * when that camera next pre-culls, where the pose, the cached field of view and an optional
 * stretch away from a character position are applied. The setters only change cached values that
 * the next pre-cull picks up.
 */
using UnityEngine;

/// <summary>
/// カメラワークのために、カメラの常時チェックを行なう。
/// 平行移動でカメラを移動するのではなく、俯瞰のカメラワークは、
/// 常に動く目標を見る必要がある。
/// </summary>
public class OlCameraCommon
{
	public enum eANIMTYPE
	{
		DIGITAL_STANDARD,
		DIGITAL_LIVE,
	}

	public enum eUPDATETYPE
	{
		POS_TARGET,
		POS_ROTATION,
	}

	/// <summary>
	/// カメラ本体
	/// </summary>
	Camera m_pTheCamera;

	GameObject m_pBoneCamPos;
	GameObject m_pBoneCamTarget;

	OlAnimationDigital m_pCamDigital;

	eUPDATETYPE m_eUpdateType;
	eANIMTYPE m_eCamAnimType;

	bool m_bEnable = true;
	bool m_bCallActualMainUpdate;

	/// <summary>
	/// Written to the camera on every applied update. Init seeds it from the camera so that the
	/// default 60 is not forced onto it.
	/// </summary>
	float m_fCacheCamFOV = 60f;

	Vector3 m_vCacheCharaPos = default(Vector3);
	float m_fCacheCharaHeightScale = 1f;
	bool m_bCacheOffsetEnable;

	//-------------------------------------------
	//-------------------------------------------
	void _UpdateCamera(Camera pCam, Vector3 vCamPos, Vector3 vCamTarget)
	{
		pCam.transform.position = vCamPos;
		// LookAt uses world up, so in this mode the orientation comes only from the aim direction.
		pCam.transform.LookAt(vCamTarget);
	}

	void _UpdateCamera(Camera pCam, GameObject objCamPos)
	{
		pCam.transform.position = objCamPos.transform.position;
		pCam.transform.rotation = objCamPos.transform.rotation;
	}

	/// <summary>
	/// Turns off only a MeshRenderer on the bone object itself; children are untouched.
	/// </summary>
	void _HideMeshRenderer(GameObject pTarget)
	{
		if (pTarget != null)
		{
			var pMeshRenderer = pTarget.GetComponent<MeshRenderer>();
			if(pMeshRenderer != null)
			{
				pMeshRenderer.enabled = false;
			}
		}
	}

	void _InitCameraOnPreCull()
	{
		if (m_pTheCamera != null)
		{
			//先に一回か呼んでおく必要がある
			SetCameraFieldOfView(m_pTheCamera.fieldOfView);
		}

		//全体オフセットは、とりあえずセットされないと、0(無効)に設定して処理は通しておくことにする。
		SetCameraOffsetParam(false, new Vector3(0f, 0f, 0f), 1f);

		//コールバック登録
		OlCameraPreCull.RegisterCamPreCullFunc(m_pTheCamera, _cbOnCameraPreCull);
	}

	/// <summary>
	/// Acts only when the culling camera is this instance's camera.
	/// </summary>
	void _cbOnCameraPreCull(Camera pCam)
	{
		if(m_pTheCamera != null)
		{
			if (pCam == m_pTheCamera)
			{
				ActualMainUpdate();
			}
		}
	}

	public void MainUpdate()
	{
		// Without this call, pre-cull callbacks leave the camera untouched.
		m_bCallActualMainUpdate = true;
	}

	void ActualMainUpdate()
	{
		if (m_bCallActualMainUpdate)
		{
			if (m_pCamDigital == null || m_pTheCamera == null)
			{
				return;
			}

			if (m_bEnable)
			{
				//カメラ情報更新
				if (m_eUpdateType == eUPDATETYPE.POS_TARGET)
				{
					//カメラ情報更新
					_UpdateCamera(m_pTheCamera, m_pBoneCamPos.transform.position, m_pBoneCamTarget.transform.position);
				}
				else
				{
					//カメラ情報更新
					_UpdateCamera(m_pTheCamera, m_pBoneCamPos);

				}

				//FOV更新
				m_pTheCamera.fieldOfView = m_fCacheCamFOV;

				// Scales the camera's distance from the character point. Example: character at
				// (0,0,0), camera at (0,1,-4) and scale 1.5 give (0,1.5,-6); a scale of 1 leaves
				// the camera unchanged.
				if(m_bCacheOffsetEnable)
				{
					//カメラ変位ベクトルを、
					Vector3 vCamOffsetVec = m_pTheCamera.transform.position - m_vCacheCharaPos;

					//強調率で拡大する。
					Vector3 vResultPos = m_vCacheCharaPos + vCamOffsetVec * m_fCacheCharaHeightScale;

					m_pTheCamera.transform.position = vResultPos;
				}
			}
		}

		// Cleared so that one MainUpdate call yields at most one applied update.
		m_bCallActualMainUpdate = false;
	}

	//--------------------------------------------------------
	//	Init
	//--------------------------------------------------------
	//カメラ初期化 [Pos/Target] 方式
	public void Init_TypePosTarget(Camera pCam, Animation pLegacyAnim, string pBoneNameForPos, string pBoneNameForTarget, eANIMTYPE eCamAnimType)
	{
		OlAnimationDigital pCameraAnimationDigital = null;

		if (eCamAnimType == eANIMTYPE.DIGITAL_STANDARD)
		{
			// The component type follows eCamAnimType. Any other value leaves m_pCamDigital null,
			// and ActualMainUpdate then returns without moving the camera.
			pCameraAnimationDigital = OlDef.GameObjectAddComponent<OlAnimationDigital>(pLegacyAnim.gameObject);
		}
		else if (eCamAnimType == eANIMTYPE.DIGITAL_LIVE)
		{
			pCameraAnimationDigital = OlDef.GameObjectAddComponent<OlAnimationDigitalLive>(pLegacyAnim.gameObject);
		}

		var pBoneCamPos = OlDef.GameObjectFind(pLegacyAnim.gameObject, pBoneNameForPos);
		_HideMeshRenderer(pBoneCamPos);

		var pBoneCamTarget = OlDef.GameObjectFind(pLegacyAnim.gameObject, pBoneNameForTarget);
		_HideMeshRenderer(pBoneCamTarget);

		// Fields are set before _InitCameraOnPreCull because it reads m_pTheCamera for the FOV
		// seed and for the registration.
		m_pTheCamera = pCam;
		m_pCamDigital = pCameraAnimationDigital;
		m_pBoneCamPos = pBoneCamPos.gameObject;
		m_pBoneCamTarget = pBoneCamTarget.gameObject;
		m_eUpdateType = eUPDATETYPE.POS_TARGET;
		m_bEnable = true;
		m_eCamAnimType = eCamAnimType;

		_InitCameraOnPreCull();
	}

	//カメラ初期化 [Pos/Rotation] 方式
	public void Init_TypePos(Camera pCam, Animation pLegacyAnim, string pBoneNameForPos, eANIMTYPE eCamAnimType)
	{
		OlAnimationDigital pCameraAnimationDigital = null;

		if (eCamAnimType == eANIMTYPE.DIGITAL_STANDARD)
		{
			pCameraAnimationDigital = OlDef.GameObjectAddComponent<OlAnimationDigital>(pLegacyAnim.gameObject);
		}
		else if (eCamAnimType == eANIMTYPE.DIGITAL_LIVE)
		{
			pCameraAnimationDigital = OlDef.GameObjectAddComponent<OlAnimationDigitalLive>(pLegacyAnim.gameObject);
		}

		var pBoneCamPos = OlDef.GameObjectFind(pLegacyAnim.gameObject, pBoneNameForPos);
		_HideMeshRenderer(pBoneCamPos);

		m_pTheCamera = pCam;
		m_pCamDigital = pCameraAnimationDigital;
		m_pBoneCamPos = pBoneCamPos.gameObject;
		// Left null because POS_ROTATION mode reads only the position bone.
		m_pBoneCamTarget = null; //NOT EXIST
		m_eUpdateType = eUPDATETYPE.POS_ROTATION;
		m_bEnable = true;
		m_eCamAnimType = eCamAnimType;

		_InitCameraOnPreCull();
	}

	//---------------------------------------------
	//
	//---------------------------------------------
	public eUPDATETYPE GetUpdateType()
	{
		return m_eUpdateType;
	}

	public Camera GetCamera()
	{
		return m_pTheCamera;
	}

	public OlAnimationDigital GetCameraAnimDigital()
	{
		return m_pCamDigital;
	}

	public eANIMTYPE GetCameraAnimDigitalType()
	{
		return m_eCamAnimType;
	}

	public void PlayAnim(float fStartTime = 0f)
	{
		if (m_pCamDigital != null)
		{
			m_pCamDigital.Play(fStartTime);
		}
	}

	public void EnableCamUpdate(bool bON)
	{
		m_bEnable = bON;
	}

	public void SetCameraFieldOfView(float fPers)
	{
		m_fCacheCamFOV = fPers;
	}

	public void SetCameraOffsetParam(bool bON, Vector3 vCharaPos, float fCharaHeightScale)
	{
		m_bCacheOffsetEnable = bON;
		m_vCacheCharaPos = vCharaPos;
		m_fCacheCharaHeightScale = fCharaHeightScale;
	}
}
