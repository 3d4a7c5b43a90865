/*
 * Scrolls texture UVs and tweens a colour on the base class's renderers. Each Update advances the
 * colour tween if one is running, then steps the UV offset by UV_Speed, either every frame or once
 * per intervalTime seconds. It then writes the offset and colour to every non-null shared
 * material. OnDestroy writes zero offsets and white back, since the values were written to shared
 * material assets. ErrorCheckShader passes the UV-anim and base stage shader names to the base
 * check.
 */
using UnityEngine;

using DG.Tweening;

public class OlStageControllerUvAnim : OlStageControllerBase
{
	// 골격 (조정용)
	public		float			intervalTime;		//	0보다 클 때만 간격을 둔다.
	float						m_fIntervalCount;

	public		Vector2			UV_Speed = new Vector2( 0, 0 );


	//	색상.
	Color		m_ColorNow = Color.white;

	//	현재 UV 오프셋
	Vector2		m_vUVOffsetNow = new Vector2( 0.0f, 0.0f );


	//
	//	유니티 Built-In 스크립팅 영역
	//

	// Use this for initialization
    public void Start()
    {
    }

	public override void OnDestroy()
	{
		_ResetShader();
	}

	public override void ErrorCheckShader()
	{
		//
		//  에러 체크시 적용된 셰이더가 없을 경우 기본 셰이더로 변경한다.  
		//
		_ErrorCheckShader( new string[] {
			OlDef.s_SHADERTYPE_STAGE_UVANIM
		,	OlDef.s_SHADERTYPE_STAGE_BASE
		});
	}


    // Update is called once per frame
    public void Update()
    {
		MainUpdate();
    }

    public override void MainUpdate()
	{
		if( false == m_pValAnim.IsEnd() )
		{
			m_pValAnim.MainUpdate();

			_UpdateModelColor_ByValAnim();
		}


		//
		//
		_UpdateUVTime();

		// The shader is written every frame, even with no tween running, because the UV offset
		// keeps moving.
		_UpdateShader();
	}

	
	//
	//	ValAnim를 기반으로 현재 색상 값을 얻는다.
	//
	void _UpdateModelColor_ByValAnim()
	{
		Vector4 vCol = m_pValAnim.GetResultVec4();

		m_ColorNow = OlDef.Vec4ToColor( vCol );
	}


	
	/// <summary>
	/// The step is UV_Speed times timeScale per frame or per interval, not per second. For example,
	/// UV_Speed (0.01, 0), timeScale 1 and intervalTime 0.5 grow the x offset by 0.01 every half
	/// second.
	/// </summary>
	void _UpdateUVTime()
	{
		//
		Vector2		vDelta = UV_Speed * Time.timeScale;


		//
		if( intervalTime > 0.0f )
		{
			m_fIntervalCount += Time.deltaTime;

			if( m_fIntervalCount >= intervalTime )
			{
				m_fIntervalCount = 0.0f;
				m_vUVOffsetNow += vDelta;
			}
		}
		else
		{
			m_fIntervalCount = 0.0f;
			m_vUVOffsetNow += vDelta;
		}

		
		// The wrap subtracts 1 once and only above 1, so 1.02 becomes 0.02; values below zero are
		// left as they are.
		m_vUVOffsetNow.x	= m_vUVOffsetNow.x > 1.0f ? m_vUVOffsetNow.x - 1.0f : m_vUVOffsetNow.x;
		m_vUVOffsetNow.y	= m_vUVOffsetNow.y > 1.0f ? m_vUVOffsetNow.y - 1.0f : m_vUVOffsetNow.y;
	}

	//
	//
	void _UpdateShader()
	{	
		for( int j=0; j < m_pRendererList.Count; ++j )
		{
			Material[]		pMatList = m_pRendererList[ j ].sharedMaterials;

			for( int i=0; i < pMatList.Length; ++i )
			{
				if( true == OlDef.CheckNullMaterial( m_pRendererList[ j ], pMatList[ i ] ) ) 
					continue;

				pMatList[ i ].SetFloat( OlDef.s_SHADERPARAM_UVOFFSET_X, m_vUVOffsetNow.x );
				pMatList[ i ].SetFloat( OlDef.s_SHADERPARAM_UVOFFSET_Y, m_vUVOffsetNow.y );

				pMatList[ i ].SetColor( OlDef.s_SHADERPARAM_COLOR, m_ColorNow );
			}
		}
	}

	//
	//
	void _ResetShader()
	{
		for( int j = 0; j < m_pRendererList.Count; ++j )
		{
			Material[]		pMatList = m_pRendererList[ j ].sharedMaterials;

			for( int i=0; i < pMatList.Length; ++i )
			{
				if( true == OlDef.CheckNullMaterial( m_pRendererList[ j ], pMatList[ i ] ) ) 
					continue;

				pMatList[ i ].SetFloat( OlDef.s_SHADERPARAM_UVOFFSET_X, 0 );
				pMatList[ i ].SetFloat( OlDef.s_SHADERPARAM_UVOFFSET_Y, 0 );

				pMatList[ i ].SetColor( OlDef.s_SHADERPARAM_COLOR, Color.white );
			}
		}
	}


	//
	//
	//
	public override void Init( GameObject pStagePrefab, params object[] pArgs )
	{
		base.Init( pStagePrefab, new object[] {} );


		m_eType			=	OlDef.eSTAGETYPE.UV_ANIM;
	}


	//
	//
	//
	public void TweenColor( Color pDstColor, float fDuration, bool bEaseInOut, float fVal, bool bOverrideTime = false, float fOverrideTime = 0.0f )
	{
		Vector4		vSrcCol		=	OlDef.ColorToVec4( m_ColorNow );
		Vector4		vDstCol		=	OlDef.ColorToVec4( pDstColor );


		//
		m_pValAnim.AnimateVec4( vSrcCol, vDstCol, fDuration, bEaseInOut ? OlValueAnimator.eEASETYPE.EASEINOUT : OlValueAnimator.eEASETYPE.EASEIN, fVal );


		//
		if( true == bOverrideTime )
			m_pValAnim.SetTimeNow( fOverrideTime );


		//
		if( fDuration <= 0.0f || true == bOverrideTime )
		{
			// Here _UpdateModelColor_ByValAnim only stores the colour, so the immediate case also
			// needs _UpdateShader to reach the materials.
			_UpdateModelColor_ByValAnim();

			_UpdateShader();
		}
	}


	//
	//
	//
	public Color	GetColorNow()
	{
		return m_ColorNow;
	}

}
