/*
 * Cycles a list of colours. SetTargetColors stops any running tween, stores the list and tween
 * settings, and tweens to the first colour. The end callback registered in Start then advances the
 * index and tweens to the next colour, wrapping around. This repeats for as long as the list holds
 * two or more colours. Unlike the other stage controllers, it writes to per-renderer material
 * instances.
 */
using UnityEngine;

using DG.Tweening;

public class OlStageControllerOrderLight : OlStageControllerBase
{
	// 골격

	//	현재 색상.
	//

	Color		m_ColorNow = Color.white;

	Color[]		m_pTargetColors;						//	최종 리스트.
	int 		m_sNowColorIndex;

	float 		m_fDuration;
	bool 		m_bEaseInOut;
	float 		m_fVal = 1.0f;

	


	//
	//	유니티 Built-In 스크립팅 영역
	//

	// Use this for initialization
    public void Start()
    {
		//
		m_pValAnim.SetOnEndTween( _onEndColorTween );
    }


    // Update is called once per frame
    public void Update()
    {
		MainUpdate();
    }



	//
	//	커스텀 메소드 영역
	//
	public override void MainUpdate()
	{
		if( false == m_pValAnim.IsEnd() )
		{
			m_pValAnim.MainUpdate();

			_UpdateModelColor_ByValAnim();
		}
	}

	
	//
	//	ValAnim을 기반으로 현재 색상 값을 얻는다. 
	//
	void _UpdateModelColor_ByValAnim()
	{
		Vector4 vCol = m_pValAnim.GetResultVec4();

		m_ColorNow = OlDef.Vec4ToColor( vCol );


		//
		//	쉐이더 업데이트
		//

		_UpdateShader();

	}

	void _UpdateShader()
	{
		for( int j=0; j < m_pRendererList.Count; ++j )
		{
			// materials returns instanced copies for this renderer, so other objects using the
			// same asset are not recoloured.
			Material[]		pMatList = m_pRendererList[ j ].materials;

			for( int i=0; i < pMatList.Length; ++i )
			{
				if( true == OlDef.CheckNullMaterial( m_pRendererList[ j ], pMatList[ i ] ) ) 
					continue;

				pMatList[ i ].SetColor( OlDef.s_SHADERPARAM_COLOR, m_ColorNow );
			}
		}
	}


	//
	//
	//
	public override void Init( GameObject pStagePrefab, params object[] pArgs )
	{
		base.Init( pStagePrefab, new object[] {} );


		m_eType			=	OlDef.eSTAGETYPE.ORDER_LIGHT;
	}
	

	//
	//
	//
	public void SetTargetColors( Color[] colors, float fDuration, bool bEaseInOut, float fVal )
	{
		// An empty array returns before anything is reset, so the running cycle keeps going.
		if( colors.Length <= 0 )
			return;


		//
		m_pTargetColors = null;


		//
		if( false == m_pValAnim.IsEnd() )
			m_pValAnim.Stop( false );


		//
		m_pTargetColors = colors;		// 내부에서만 사용됨

		m_fDuration		= fDuration;
		m_bEaseInOut	= bEaseInOut;
		m_fVal			= fVal;

		m_sNowColorIndex =  0;


		//
		//	Update다!
		_TweenColor( m_pTargetColors[ m_sNowColorIndex ], m_fDuration, m_bEaseInOut, m_fVal );
	}


	//
	//
	//
	void _TweenColor( Color pDstColor, float fDuration, bool bEaseInOut, float fVal )
	{
		Vector4		vSrcCol		=	OlDef.ColorToVec4( m_ColorNow );
		Vector4		vDstCol		=	OlDef.ColorToVec4( pDstColor );


		//
		m_pValAnim.AnimateVec4( vSrcCol, vDstCol, fDuration, bEaseInOut ? OlValueAnimator.eEASETYPE.EASEINOUT : OlValueAnimator.eEASETYPE.EASEIN, fVal );


		//
		if( fDuration <= 0.0f )
			_UpdateModelColor_ByValAnim();
	}


	//
	//
	//
	void _onEndColorTween()
	{
		m_sNowColorIndex++;

		if( m_pTargetColors == null )
			return;

		if( m_pTargetColors.Length >= 2 )
			_TweenColor( m_pTargetColors[ m_sNowColorIndex % m_pTargetColors.Length ], m_fDuration, m_bEaseInOut, m_fVal );
	}


	//
	//
	//
	public Color[]	GetTargetColors()
	{
		return m_pTargetColors;
	}

	public float	GetDuration()
	{
		return m_fDuration;
	}

	public bool		GetEaseInOut()
	{
		return m_bEaseInOut;
	}

	public float	GetEaseValue()
	{
		return m_fVal;
	}


}
