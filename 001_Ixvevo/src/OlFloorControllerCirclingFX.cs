/*
 * Manages floor effects of type OlFloorCirclingFXParticle, keyed by integer IDs chosen by the
 * caller. Init must come first; it supplies the prefab, the character positions and the texture
 * list. AddEffect takes an instance from the cache or instantiates the prefab, initialises it with
 * a rising depth counter and stores it under the ID. RemoveEffect tells the effect and moves it to
 * the cache for reuse. Most command methods act on one ID, or on every active effect when given
 * -1.
 */
using UnityEngine;
using System.Collections.Generic;

public class OlFloorControllerCirclingFX : MonoBehaviour
{
	/// <summary>
	/// Dictionary.Add throws on an ID that is already active, so an ID has to be removed before it
	/// can be added again.
	/// </summary>
	private Dictionary<int, OlFloorCirclingFXParticle>	m_pActiveEffectDic = new Dictionary<int, OlFloorCirclingFXParticle>();
	/// <summary>
	/// Removed effects wait here and are handed out again from the front of the list.
	/// </summary>
	private List<OlFloorCirclingFXParticle>				m_pCachedEffect = new List<OlFloorCirclingFXParticle>();

	private OlFloorCirclingFXParticle	m_circlingFXPrefab;
	/// <summary>
	/// The list reference from Init is kept, not copied, so SetPositionByCharaOffset sees positions
	/// the owner updates later.
	/// </summary>
	private List<Vector3>				m_pCharaPosList;
	private List<Texture2D>				m_pFxTexturelist;

	/// <summary>
	/// Starts at 1 and is only ever incremented, once per AddEffect, so each newer effect gets a
	/// larger depth value than every earlier one.
	/// </summary>
	private int							m_sEffectDepthCnt = 1;


	void Start() {
		
	}
	
	void Update() {
		
	}

	public void Init(OlFloorCirclingFXParticle circlingFXPrefab, List<Vector3> pCharaPosList, List<Texture2D> pFxTextureList)
    {
		m_circlingFXPrefab = circlingFXPrefab;
		m_pCharaPosList = pCharaPosList;
		m_pFxTexturelist = pFxTextureList;
	}
    #region FloorControllerService
    public int AddEffect(int sID, int sTexID, float fInitRotation, Color color, float fSize, float fRotSpeed)
    {
		// Only the height is set here; x/z start at 0 until SetPositionByWorld or
		// SetPositionByCharaOffset moves the effect.
		Vector3 _vPos = new Vector3(0.0f, OlDef.s_FLOORCIRCLINGFX_YHEIGHT(), 0.0f);

		// sTexID must be a valid index into the texture list passed to Init.
		OlFloorCirclingFXParticle _fx = AddEffect(sID, m_pFxTexturelist[sTexID], _vPos, fInitRotation, color, fSize, fRotSpeed);
		return _fx.ID;
	}

	public OlFloorCirclingFXParticle AddEffect(int sID, Texture tex, Vector3 vPos, float fInitRotation, Color color, float fSize, float fRotSpeed) {
		OlFloorCirclingFXParticle _newEffect = _GetOrCreate_NewEffect();
		_newEffect.InitializeCommonParam(sID, tex, vPos, fInitRotation, color, fSize, fRotSpeed, m_sEffectDepthCnt);
		m_pActiveEffectDic.Add(sID, _newEffect);
		m_sEffectDepthCnt++;

		return _newEffect;
	}

	public void RemoveEffect(int sId) {
		// An unknown ID is ignored.
		if (!m_pActiveEffectDic.ContainsKey(sId)) return;

		OlFloorCirclingFXParticle _fx = m_pActiveEffectDic[sId];
		// The effect is told first, then leaves the active map and joins the cache for the next
		// AddEffect.
		_fx.Removed();

		m_pActiveEffectDic.Remove(sId);
		m_pCachedEffect.Add(_fx);
	}

	public void InitCircleMove(int sID, int sParticleNum, float fCircleInitialRotation, float fCircleRotSpeed, float fCircleRange)
	{
		// The ID must be active: GetEffectByID returns null for an unknown ID.
		OlFloorCirclingFXParticle _fx = GetEffectByID(sID);
		_fx.InitCircleMove(sParticleNum, fCircleInitialRotation, fCircleRotSpeed, fCircleRange);
	}

	public void InitCircleSinMove(int sID, int sParticleNum, float fCircleInitialRotation, float fCircleRotSpeed, float fCircleRange, float fCircleRangeChangeSpeed, float fSinCircleRangeMin)
	{
		OlFloorCirclingFXParticle _fx = GetEffectByID(sID);
		_fx.InitCircleSinMove(sParticleNum, fCircleInitialRotation, fCircleRotSpeed, fCircleRange, fCircleRangeChangeSpeed, fSinCircleRangeMin);
	}

	public void InitRandomSpawner(int sID, float fEmissionRate, float fRandomSpawnSizeX, float fRandomSpawnSizeZ, float fPartilceLifeTime)
	{
		OlFloorCirclingFXParticle _fx = GetEffectByID(sID);
		_fx.InitRandomSpawner(fEmissionRate, fRandomSpawnSizeX, fRandomSpawnSizeZ, fPartilceLifeTime);
	}

	public void SetPositionByWorld(int sID, float fPosX, float fPosZ)
    {
		Vector3 _pos = new Vector3(fPosX, OlDef.s_FLOORCIRCLINGFX_YHEIGHT(), fPosZ);
		// -1 means every active effect; a single ID is read with the dictionary indexer, so it
		// must already be active.
		if (sID != -1)
        {
			OlFloorCirclingFXParticle _fx = m_pActiveEffectDic[sID];
			_fx.SetPosition(_pos);
		}
        else
        {
			// The keys are copied first, so a change to the dictionary during these calls cannot
			// break the enumeration.
			List<int> _idList = new List<int>(m_pActiveEffectDic.Keys);
			for (int i = 0; i < _idList.Count; i++) {
				OlFloorCirclingFXParticle _fx = m_pActiveEffectDic[_idList[i]];
				_fx.SetPosition(_pos);
			}
		}
	}

	public void SetPositionByCharaOffset(int sID, int sCharaID, float fOffsetX, float fOffsetZ)
    {
		// An out-of-range character index is silently ignored. For a character at (2, 0, 3) with
		// offsets 1 and -1, the target is (3, floor height, 2).
		if (sCharaID < 0 || sCharaID >= m_pCharaPosList.Count) return;
		Vector3 _charaPos = m_pCharaPosList[sCharaID];
		Vector3 _pos = new Vector3(_charaPos.x + fOffsetX, OlDef.s_FLOORCIRCLINGFX_YHEIGHT(), _charaPos.z + fOffsetZ);
		if (sID != -1) {
			OlFloorCirclingFXParticle _fx = m_pActiveEffectDic[sID];
			_fx.SetPosition(_pos);
		} else {
			List<int> _idList = new List<int>(m_pActiveEffectDic.Keys);
			for (int i = 0; i < _idList.Count; i++) {
				OlFloorCirclingFXParticle _fx = m_pActiveEffectDic[_idList[i]];
				_fx.SetPosition(_pos);
			}
		}
	}

	public void FadeIn(int sID, float fDuration, bool bEaseInOut, float fVal, bool bOverrideTime = false, float fOverrideTime = 0.0f)
    {
		if (sID != -1) {
			OlFloorCirclingFXParticle _fx = GetEffectByID(sID);
			_fx.FadeIn(fDuration, bEaseInOut, fVal, bOverrideTime, fOverrideTime);
		} else {
			List<int> _idList = new List<int>(m_pActiveEffectDic.Keys);
			for (int i = 0; i < _idList.Count; i++) {
				OlFloorCirclingFXParticle _fx = m_pActiveEffectDic[_idList[i]];
				_fx.FadeIn(fDuration, bEaseInOut, fVal, bOverrideTime, fOverrideTime);
			}
		}
	}

	public void FadeOut(int sID, float fDuration, bool bEaseInOut, float fVal, bool bOnEndDiscard = false, bool bOverrideTime = false, float fOverrideTime = 0.0f)
    {
		if (sID != -1) {
			OlFloorCirclingFXParticle _fx = GetEffectByID(sID);
			_fx.FadeOut(fDuration, bEaseInOut, fVal, bOnEndDiscard, bOverrideTime, fOverrideTime);
		} else {
			List<int> _idList = new List<int>(m_pActiveEffectDic.Keys);
			for (int i = 0; i < _idList.Count; i++) {
				OlFloorCirclingFXParticle _fx = m_pActiveEffectDic[_idList[i]];
				_fx.FadeOut(fDuration, bEaseInOut, fVal, bOnEndDiscard, bOverrideTime, fOverrideTime);
			}
		}
	}

	public void TweenColor(int sID, Color pDstColor, float fDuration, bool bEaseInOut, float fVal, bool bOverrideTime = false, float fOverrideTime = 0.0f)
    {
		if (sID != -1) {
			OlFloorCirclingFXParticle _fx = GetEffectByID(sID);
			_fx.TweenColor(pDstColor, fDuration, bEaseInOut, fVal, bOverrideTime, fOverrideTime);
		} else {
			List<int> _idList = new List<int>(m_pActiveEffectDic.Keys);
			for (int i = 0; i < _idList.Count; i++) {
				OlFloorCirclingFXParticle _fx = m_pActiveEffectDic[_idList[i]];
				_fx.TweenColor(pDstColor, fDuration, bEaseInOut, fVal, bOverrideTime, fOverrideTime);
			}
		}
	}

	public void TweenSize(int sID, float fDstSize, float fDuration, bool bEaseInOut, float fVal, bool bOverrideTime = false, float fOverrideTime = 0.0f)
    {
		if (sID != -1) {
			OlFloorCirclingFXParticle _fx = GetEffectByID(sID);
			_fx.TweenSize(fDstSize, fDuration, bEaseInOut, fVal, bOverrideTime, fOverrideTime);
		} else {
			List<int> _idList = new List<int>(m_pActiveEffectDic.Keys);
			for (int i = 0; i < _idList.Count; i++) {
				OlFloorCirclingFXParticle _fx = m_pActiveEffectDic[_idList[i]];
				_fx.TweenSize(fDstSize, fDuration, bEaseInOut, fVal, bOverrideTime, fOverrideTime);
			}
		}
	}

	public void TweenRotateSpeed(int sID, float fDstSpeed, float fDuration, bool bEaseInOut, float fVal, bool bOverrideTime = false, float fOverrideTime = 0.0f)
    {
		if (sID != -1) {
			OlFloorCirclingFXParticle _fx = GetEffectByID(sID);
			_fx.TweenRotateSpeed(fDstSpeed, fDuration, bEaseInOut, fVal, bOverrideTime, fOverrideTime);
		} else {
			List<int> _idList = new List<int>(m_pActiveEffectDic.Keys);
			for (int i = 0; i < _idList.Count; i++) {
				OlFloorCirclingFXParticle _fx = m_pActiveEffectDic[_idList[i]];
				_fx.TweenRotateSpeed(fDstSpeed, fDuration, bEaseInOut, fVal, bOverrideTime, fOverrideTime);
			}
		}
	}

	public void TweenCircleRange(int sID, float fDstRange, float fDuration, bool bEaseInOut, float fVal, bool bOverrideTime = false, float fOverrideTime = 0.0f)
    {
		if (sID != -1) {
			OlFloorCirclingFXParticle _fx = GetEffectByID(sID);
			_fx.TweenCircleRange(fDstRange, fDuration, bEaseInOut, fVal, bOverrideTime, fOverrideTime);
		} else {
			List<int> _idList = new List<int>(m_pActiveEffectDic.Keys);
			for (int i = 0; i < _idList.Count; i++) {
				OlFloorCirclingFXParticle _fx = m_pActiveEffectDic[_idList[i]];
				_fx.TweenCircleRange(fDstRange, fDuration, bEaseInOut, fVal, bOverrideTime, fOverrideTime);
			}
		}
	}

	public void TweenCircleSpeed(int sID, float fDstSpeed, float fDuration, bool bEaseInOut, float fVal, bool bOverrideTime = false, float fOverrideTime = 0.0f)
    {
		if (sID != -1) {
			OlFloorCirclingFXParticle _fx = GetEffectByID(sID);
			_fx.TweenCircleSpeed(fDstSpeed, fDuration, bEaseInOut, fVal, bOverrideTime, fOverrideTime);
		} else {
			List<int> _idList = new List<int>(m_pActiveEffectDic.Keys);
			for (int i = 0; i < _idList.Count; i++) {
				OlFloorCirclingFXParticle _fx = m_pActiveEffectDic[_idList[i]];
				_fx.TweenCircleSpeed(fDstSpeed, fDuration, bEaseInOut, fVal, bOverrideTime, fOverrideTime);
			}
		}
	}

	public void SetPause(int sID, bool bPause)
    {
		if (sID != -1) {
			OlFloorCirclingFXParticle _fx = GetEffectByID(sID);
			_fx.SetPause(bPause);
		} else {
			List<int> _idList = new List<int>(m_pActiveEffectDic.Keys);
			for (int i = 0; i < _idList.Count; i++) {
				OlFloorCirclingFXParticle _fx = m_pActiveEffectDic[_idList[i]];
				_fx.SetPause(bPause);
			}
		}
	}

	/// <summary>
	/// Unlike the other commands, SetShader has no -1 form for all effects; it acts on one active
	/// ID only.
	/// </summary>
	public void SetShader(int sID, bool bAdditive)
    {
		OlFloorCirclingFXParticle _fx = GetEffectByID(sID);
		_fx.SetShader(bAdditive);
	}
    #endregion

    #region Utility
    public bool CheckIDExist(int id)
    {
		return m_pActiveEffectDic.ContainsKey(id);
	}

	public OlFloorCirclingFXParticle GetEffectByID(int sID)
    {
		// Returns null rather than throwing for an unknown ID, which lets callers test for
		// absence.
		if (!CheckIDExist(sID)) return null;
		return m_pActiveEffectDic[sID];
	}

	private OlFloorCirclingFXParticle _GetOrCreate_NewEffect()
    {
		OlFloorCirclingFXParticle _fx = null;
		if (m_pCachedEffect.Count == 0)
        {
			_fx = OlFloorCirclingFXParticle.InstantiateFX(m_circlingFXPrefab);
			// Only new instances are parented here; cached ones already sit under this controller.
			_fx.transform.parent = this.transform;
		}
        else
        {
			_fx = m_pCachedEffect[0];
			m_pCachedEffect.RemoveAt(0);
		}

		// Spawned is called for both new and reused instances, before AddEffect passes in their
		// parameters.
		_fx.Spawned(this);
		return _fx;
	}
    #endregion
}
