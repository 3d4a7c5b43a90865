/*
 * Drives a flat circular quad on the floor. CreateGameObject builds a quad primitive laid flat
 * with the shared floor material, parents it and attaches this component. Init must then place it
 * at the character's x/z and the floor's y, and collect its renderers. TweenColor and TweenSize
 * start OlValueAnimator tweens from the current values. Update advances each unfinished animator
 * and writes the result into the material colour or the quad's scale.
 */
using UnityEngine;
using System.Collections.Generic;

public class OlFloorControllerCircle : MonoBehaviour
{
	private GameObject					m_pObjQuad = null;
	private List<Renderer>				m_pRendererList = new List<Renderer>();

	private OlValueAnimator			m_pAnimColor = new OlValueAnimator();
	/// <summary>
	/// The last applied colour; the next TweenColor starts from it, so a new tween continues from
	/// wherever the previous one left off.
	/// </summary>
	private Color						m_ColorNow = Color.white;

	private OlValueAnimator			m_pAnimSize = new OlValueAnimator();
	/// <summary>
	/// This starts equal to the scale _CreateFloorQuad gives the quad.
	/// </summary>
	private float						m_fSizeNow = OlDef.s_FLOORCIRCLE_INITSIZE;
	
	public OlFloorControllerCircle() {
	}

	public void			Start()
    {
	}

	public void	OnDestroy()
    {
	}
	
	public void				Update()
    {
		// An animator is only advanced and applied while unfinished, so after it ends the last
		// written colour or size stays in place.
		if (!m_pAnimColor.IsEnd())
        {
			m_pAnimColor.MainUpdate();
			_UpdateModelColor_ByValAnim();
		}

		if (!m_pAnimSize.IsEnd())
        {
			m_pAnimSize.MainUpdate();
			_UpdateSize_ByValAnim();
		}
	}
	
	private void			        _ListUpRendererInsideParent(GameObject pParent)
    {
		m_pRendererList = OlDef.ListUpRendererInsideGameObject(pParent);
	}

	private void			        _UpdateModelColor_ByValAnim()
    {
		Vector4 _vCol = m_pAnimColor.GetResultVec4();
		m_ColorNow = OlDef.Vec4ToColor(_vCol);

		_UpdateShader();
	}
	
	private void			        _UpdateShader()
    {
		for (int i = 0; i < m_pRendererList.Count; i++)
        {
			// Renderer.materials returns per-renderer material instances, so setting the colour
			// here does not change the shared floor material assigned at creation.
			Material[] _materials = m_pRendererList[i].materials;
			for (int j = 0; j < _materials.Length; j++)
            {
				if (OlDef.CheckNullMaterial(m_pRendererList[i], _materials[j])) continue;
				_materials[j].SetColor( OlDef.s_SHADERPARAM_COLOR, m_ColorNow );
			}
		}
	}
	
	private void			_UpdateSize_ByValAnim()
    {
		m_fSizeNow = m_pAnimSize.GetResultFloat();
		// Only x and y are scaled: the quad is turned 90 degrees about x, so its local x/y span
		// the floor plane.
		m_pObjQuad.transform.localScale = new Vector3(m_fSizeNow, m_fSizeNow, 1.0f);
	}

	/// <summary>
	/// Must run before TweenSize, which reads m_pObjQuad's transform; the character's y is replaced
	/// by the floor height.
	/// </summary>
	public virtual void	Init(GameObject pCircleQuad, Vector3 vCharacterPos, float fFloorYPos)
    {
		m_pObjQuad = pCircleQuad;
		
		// Init CirclePos
		Vector3 _quadPos = vCharacterPos;
		_quadPos.y = fFloorYPos;
		m_pObjQuad.transform.position = _quadPos;
		
		// ListUp> Search objects with renderer components.
		_ListUpRendererInsideParent(m_pObjQuad);
	}
	
	public void				TweenColor(Color pDstColor, float fDuration, bool bEaseInOut, float fVal,
                                         bool bOverrideTime = false, float fOverrideTime = 0.0f)
    {
		Vector4 _vecNow = OlDef.ColorToVec4(m_ColorNow);
		Vector4 _vecDst = OlDef.ColorToVec4(pDstColor);
		m_pAnimColor.AnimateVec4(_vecNow, _vecDst, fDuration, bEaseInOut ? OlValueAnimator.eEASETYPE.EASE_IN_OUT : OlValueAnimator.eEASETYPE.LINEAR, fVal);
		// Jumping the animator to fOverrideTime and applying at once makes the colour match that
		// point in this call; a duration of 0 applies the target immediately for the same reason.
		if (bOverrideTime) m_pAnimColor.SetTimeNow(fOverrideTime);
		if (fDuration <= 0.0f || bOverrideTime)
        {
			_UpdateModelColor_ByValAnim();
		}
	}
	
	public void				TweenSize(float fDstSize, float fDuration, bool bEaseInOut,
                                        float fEaseVal, bool bOverrideTime = false, float fOverrideTime = 0.0f)
    {
		// The size tween starts from the quad's actual x scale, not from m_fSizeNow.
		Vector3 _vCircleScale = m_pObjQuad.transform.localScale;
		m_pAnimSize.Animate(_vCircleScale.x, fDstSize, fDuration, bEaseInOut ? OlValueAnimator.eEASETYPE.EASE_IN_OUT : OlValueAnimator.eEASETYPE.LINEAR, fEaseVal);
		if (bOverrideTime) m_pAnimSize.SetTimeNow(fOverrideTime);
		if (fDuration <= 0.0f || bOverrideTime)
        {
			_UpdateSize_ByValAnim();
		}
	}

	private static GameObject	_CreateFloorQuad(Material pMat)
    {
        //標準では作られないので、Quadをプリミティブで生成
        GameObject _pQuad = GameObject.CreatePrimitive(PrimitiveType.Quad);
        _pQuad.name = "FloorCircle";
        //床に張り付けたいので、正面を上にする
		_pQuad.transform.localEulerAngles = new Vector3(90.0f, 0.0f, 0.0f);
        //サイズ調整
		_pQuad.transform.localScale = new Vector3(OlDef.s_FLOORCIRCLE_INITSIZE, OlDef.s_FLOORCIRCLE_INITSIZE, 1.0f);
        //コリジョンは不要なので削除
        if (_pQuad.GetComponent<MeshCollider>() != null) Object.Destroy( _pQuad.GetComponent<MeshCollider>() );
        //引数で渡されてきたものを割当て
        _pQuad.GetComponent<Renderer>().sharedMaterial = pMat;

		return _pQuad;
    }

	/// <summary>
	/// Init is not called here; the caller has to call it on the returned component before
	/// tweening.
	/// </summary>
	public static OlFloorControllerCircle	CreateGameObject(GameObject pParentObj)
    {
        // The quad uses the material held by OmniLiveManager.I.
        GameObject _pQuad = _CreateFloorQuad(OmniLiveManager.I.matFloorCircle);
		_pQuad.transform.SetParent(pParentObj.transform, false);

		OlFloorControllerCircle _pCircleFloor = _pQuad.AddComponent<OlFloorControllerCircle>();
		return _pCircleFloor;
    }
}
