/*
 * Handles four camera commands, camera, cameraOffsetY, cameraOffsetF and cameraRT, each as a parse
 * handler that fills fields and an exec handler that acts on a camera controller taken from
 * OmniLiveManager. All four share one set of fields and one Reset, so each parse must be followed
 * by its own exec before another command of this class is parsed. The parse handlers decide what
 * exec does by setting m_eTweenType or m_bAllowCamOffset, and exec calls the controller only for
 * the case that was chosen.
 */
using UnityEngine;
using System.Collections.Generic;


public class OlCommandCamera : OlCommandBase {
	//==============================================================
	//Integer
	//==============================================================
	//==============================================================
	//Float
	//==============================================================
	//==============================================================
	//Bool
	//==============================================================
	//==============================================================
	//構造体
	//==============================================================
	//==============================================================
	//定数
	//==============================================================
	public enum eTWEENTYPE : int {
		/// <summary>
		/// NONE makes the camera and cameraRT execs do nothing; each parse sets one of the other
		/// values from the fields it finds.
		/// </summary>
		NONE  = 0,
		PERS,  //透視投影
		EFFECT,
		MODE,
		FX_ID,
	}

	//==============================================================
	//保持インスタンス
	//==============================================================
	private eTWEENTYPE m_eTweenType = eTWEENTYPE.NONE;
	/// <summary>
	/// View angle target for the pers tween; Reset restores OlDef.s_CAMERAPERS.
	/// </summary>
	private float m_fPers = OlDef.s_CAMERAPERS;		//画角
	private float m_fDuration = 0f;
	private bool m_bEaseInOut = false;
	private float m_fEaseVal = 1f;
	private int m_sCharaId = -1;
	/// <summary>
	/// Reset does not clear this, so an offset command without a charaId field keeps the value from
	/// the previous offset command.
	/// </summary>
	private bool m_bAllowCamOffset;
	private Vector3 m_vFocusPos = Vector3.zero;
	private string m_pFxType = string.Empty;
	private float m_fDof_focal = 20f;
	private float m_fDof_Blur = 1f;
	private OlCameraControllerRT.eMODE m_eMode = OlCameraControllerRT.eMODE.STATIC;
	/// <summary>
	/// Reset does not clear this either; only a fxId field sets it.
	/// </summary>
	private int m_sFxId;

	//==============================================================
	//公開メソッド
	//==============================================================
	/// <summary>avcallや標準コマンド登録用</summary>
	public override void RegisterCommandToManager() {
		OlCommandManager.RegisterCommand("camera", ParseArgs, Exec);
		OlCommandManager.RegisterCommand("cameraOffsetY", ParseArgs_OffsetY, Exec_OffsetY);
		OlCommandManager.RegisterCommand("cameraOffsetF", ParseArgs_OffsetF, Exec_OffsetF);
		OlCommandManager.RegisterCommand("cameraRT", ParseArgs_RT, Exec_RT);
	}

	/// <summary>コマンドパラメータ群リセット</summary>
	public void Reset() {
		m_eTweenType = eTWEENTYPE.NONE;
		m_fPers			= OlDef.s_CAMERAPERS;		//画角
		m_fDuration = 0f;
		m_bEaseInOut = false;
		m_fEaseVal = 1f;
		m_sCharaId = -1;
		m_vFocusPos = Vector3.zero;
		m_pFxType	= string.Empty;
		m_fDof_focal = 20f;
		m_fDof_Blur	= 1f;
		m_eMode = OlCameraControllerRT.eMODE.STATIC;
	}

	/// <summary>可変長パラメータリスト評価</summary>
	/// <param name="pArgs">可変長パラメータリスト</param>
	public void ParseArgs(List<OlCommandParameter> pArgs) {
		Reset();
		for (int i = 0; i < pArgs.Count; i++) {
			if (pArgs[i].pField == "pers") {
				m_fPers = float.Parse(pArgs[i].pValue);
				m_eTweenType = eTWEENTYPE.PERS;
			} else if (pArgs[i].pField == "duration") {
				m_fDuration = float.Parse(pArgs[i].pValue);
			} else if (pArgs[i].pField == "easeInOut") {
				m_bEaseInOut = bool.Parse(pArgs[i].pValue);
			} else if ( pArgs[i].pField == "easeVal" ) {
				m_fEaseVal	= float.Parse( pArgs[i].pValue );
			}

			// pers and effect both set m_eTweenType, so whichever comes later in the list decides
			// the exec branch; e.g. pers=30 effect=dof runs the effect branch and the pers value
			// goes unused.
			if (pArgs[i].pField == "effect") {
				m_pFxType	= pArgs[i].pValue.ToLower();
				m_eTweenType = eTWEENTYPE.EFFECT;
			}
			if (pArgs[i].pField == "focal") {
				m_fDof_focal = float.Parse(pArgs[i].pValue);
			}
			if (pArgs[i].pField == "blur") {
				m_fDof_Blur = float.Parse(pArgs[i].pValue);
			}
		}
	}

	public void Exec(float fElapsedTime) {
		OlCameraControllerEx controller = OmniLiveManager.I.InternalGetCameraControllerEx();

		if (m_eTweenType == eTWEENTYPE.EFFECT) {
			// On low hardware spec, camera effects are skipped entirely; an effect name other than
			// dof or none does nothing.
			if (!OlDef.IsHardwareSpec_LOW()) {
				if (m_pFxType == "dof") {
					controller.EnableCameraFx_DOF(m_fDof_focal, m_fDof_Blur);
				} else if (m_pFxType == "none") {
					controller.DisableCameraFx();
				}
			}
		} else if (m_eTweenType == eTWEENTYPE.PERS) {
			controller.TweenPers(m_fPers, m_fDuration, m_bEaseInOut, m_fEaseVal, _IsOverrideTweenTime(fElapsedTime), fElapsedTime);
		}
	}

	/// <summary>
	/// A charaId of none, in any case, disables the offset; any other value must parse as an int or
	/// int.Parse throws.
	/// </summary>
	public void ParseArgs_OffsetY(List<OlCommandParameter> pArgs) {
		Reset();
		for (int i = 0; i < pArgs.Count; i++) {
			if (pArgs[i].pField == "charaId") {
				if (pArgs[i].pValue.ToLower() == "none") {
					m_bAllowCamOffset = false;
				} else {
					m_bAllowCamOffset = true;
					m_sCharaId = int.Parse(pArgs[i].pValue);
				}
			}
		}
	}

	public void Exec_OffsetY(float fElapsedTime) {
		OlCameraControllerEx controller = OmniLiveManager.I.InternalGetCameraControllerEx();
		if (m_bAllowCamOffset) {
			List<OlModelController> charaAry = OmniLiveManager.I.InternalGetModelControllers();
			// The id goes through OlDef.GetCorrectCharaIdForCommand and the result is stored back
			// in the field before the range check.
			m_sCharaId = OlDef.GetCorrectCharaIdForCommand(m_sCharaId);
			// An id outside 0 to count minus one leaves the controller unchanged and does not
			// disable the offset.
			if ((m_sCharaId >= 0) && (m_sCharaId < charaAry.Count)) {
				// Uses the character's base position and height scale as the offset target.
				controller.SetCamOffsetParam(true, charaAry[m_sCharaId].GetBasePosition(),charaAry[m_sCharaId].GetHeightScale());
			} else {
			}
		} else {
			controller.SetCamOffsetParam(false, Vector3.zero, 1);
		}
	}

	/// <summary>
	/// Handles charaId the same way as ParseArgs_OffsetY and also reads focusX, focusY and focusZ
	/// into a focus position; any axis not given stays 0 from Reset.
	/// </summary>
	public void ParseArgs_OffsetF(List<OlCommandParameter> pArgs) {
		Reset();
		for (int i = 0; i < pArgs.Count; i++) {
			if (pArgs[i].pField == "charaId") {
				if (pArgs[i].pValue.ToLower() == "none") {
					m_bAllowCamOffset = false;
				} else {
					m_bAllowCamOffset = true;
					m_sCharaId = int.Parse(pArgs[i].pValue);
				}
			} else if (pArgs[i].pField == "focusX") {
				float fOffsetX = float.Parse(pArgs[i].pValue);
				m_vFocusPos.x = fOffsetX;
			} else if (pArgs[i].pField == "focusY") {
				float fOffsetY = float.Parse(pArgs[i].pValue);
				m_vFocusPos.y = fOffsetY;
			} else if (pArgs[i].pField == "focusZ") {
				float fOffsetZ = float.Parse(pArgs[i].pValue);
				m_vFocusPos.z = fOffsetZ;
			}
		}
	}

	public void Exec_OffsetF(float fElapsedTime) {
		OlCameraControllerEx controller = OmniLiveManager.I.InternalGetCameraControllerEx();
		if (m_bAllowCamOffset) {
			List<OlModelController> charaAry = OmniLiveManager.I.InternalGetModelControllers();
			m_sCharaId = OlDef.GetCorrectCharaIdForCommand(m_sCharaId);
			if ((m_sCharaId >= 0) && (m_sCharaId < charaAry.Count)) {
				// Unlike Exec_OffsetY, the target position is the parsed focus position, and only
				// the height scale comes from the character.
				controller.SetCamOffsetParam(true, m_vFocusPos, charaAry[m_sCharaId].GetHeightScale());
			} else {
			}
		} else {
			controller.SetCamOffsetParam(false, Vector3.zero, 1);
		}
	}

	/// <summary>
	/// mode and fxId both set m_eTweenType, so whichever comes later in the list decides the exec
	/// branch.
	/// </summary>
	public void ParseArgs_RT(List<OlCommandParameter> pArgs) {
		Reset();

		for (int i = 0; i < pArgs.Count; i++) {
			if (pArgs[i].pField == "mode") {
				string param = pArgs[i].pValue.ToLower();
				// Only animated, in any case, selects ANIMATED; every other mode value gives
				// STATIC.
				if (param == "animated") {
					m_eMode = OlCameraControllerRT.eMODE.ANIMATED;
				} else {
					m_eMode = OlCameraControllerRT.eMODE.STATIC;
				}
				m_eTweenType = eTWEENTYPE.MODE;
			}
			if (pArgs[i].pField == "fxId") {
				m_sFxId = int.Parse(pArgs[i].pValue);
				m_eTweenType = eTWEENTYPE.FX_ID;
			}
		}
	}
	/// <summary>
	/// Uses the RT camera controller, not the Ex controller used by the other three execs.
	/// </summary>
	public void Exec_RT(float fElapsedTime) {
		OlCameraControllerRT controller_rt = OmniLiveManager.I.InternalGetCameraControllerRT();

		if (m_eTweenType == eTWEENTYPE.MODE) {
			controller_rt.SetMode(m_eMode);
		} else if (m_eTweenType == eTWEENTYPE.FX_ID) {
			controller_rt.SetActiveFx(m_sFxId);
		}
	}

	//==============================================================
	//保護メソッド
	//==============================================================
	//==============================================================
	//非公開メソッド
	//==============================================================
	private void _SealedExec(string pCommandName) { }
	private void _SealedExecCamera() { _SealedExec("camera"); }
	private void _SealedExecCameraOffset() { _SealedExec("cameraOffsetY"); }
	private void _SealedExecCameraOffsetF() { _SealedExec("cameraOffsetF"); }
	private void _SealedExecCameraRT() { _SealedExec("cameraRT"); }
	//==============================================================
	//プロパティ
	//==============================================================
}
