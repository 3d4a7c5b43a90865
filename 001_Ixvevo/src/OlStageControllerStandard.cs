/*
 * Tweens one colour over the renderers gathered by the base class. TweenColor sets up a Vec4 tween
 * on the base class's value animator from the current colour. Each Update steps it and copies the
 * result into the colour parameter of each non-null shared material. A duration of zero or less,
 * or an overridden time, writes the colour immediately.
 */
using UnityEngine;

using DG.Tweening;

public class OlStageControllerStandard : OlStageControllerBase
{
	// 골격
	
	//	현재 색상.
	//

	Color		m_ColorNow = Color.white;

	//
	//	유니티 Built-In 스크립팅 영역
	//

	// Use this for initialization
    public void Start()
    {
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

			// Colour is pushed only while a tween runs; once it ends, the materials keep the last
			// colour written.
			_UpdateModelColor_ByValAnim();
		}
	}

	
	//
	//	ValAnim를 기반으로 현재 색상 값을 얻는다.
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


	//
	//
	void _UpdateShader()
	{
		for( int j=0; j < m_pRendererList.Count; ++j )
		{
			// Writing to sharedMaterials recolours every renderer that uses the same material
			// asset.
			Material[]		pMatList = m_pRendererList[ j ].sharedMaterials;

			for( int i=0; i < pMatList.Length; ++i )
			{
				//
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
		// The base gets an empty argument list; this controller takes no arguments.
		base.Init( pStagePrefab, new object[] {} );


		m_eType			=	OlDef.eSTAGETYPE.STANDARD;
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
			_UpdateModelColor_ByValAnim();

	}


	//
	//
	//
	public Color	GetColorNow()
	{
		return m_ColorNow;
	}

}
