using UnityEngine;

using DG.Tweening;

/// <summary>
/// Drives a glow-stick material colour from the value animator and can pin its RGB to a fixed
/// override colour.
/// </summary>
public class OlStageControllerCyalume : OlStageControllerBase
{
	// 골격
	
	bool		m_bOverrideColor = false;

	//
	//	현재 색상.
	//

	Color		m_ColorNow = Color.white;
	Color		m_ColorToOverride = Color.white;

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
		// The shader is only pushed while a tween runs, so an idle controller costs nothing per
		// frame.
		if( false == m_pValAnim.IsEnd() )
		{
			m_pValAnim.MainUpdate();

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
			// Writing through sharedMaterials changes the material asset itself, so every renderer
			// that shares it changes colour too.
			Material[]		pMatList = m_pRendererList[ j ].sharedMaterials;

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

		m_eType			=	OlDef.eSTAGETYPE.CYALUME;


		//
		m_bOverrideColor		=	(bool)pArgs[ 0 ];
		// pArgs must hold a bool and then a Color. A short array or other types throw here.
		m_ColorToOverride		=	(Color)pArgs[ 1 ];

		// With zero duration the override colour is applied at once, so the first frame already
		// shows it.
		if( true == m_bOverrideColor )
			TweenColor( Color.white, 0.0f, false, 0.0f );
	}


	//
	//
	//
	public void TweenColor( Color pDstColor, float fDuration, bool bEaseInOut, float fVal, bool bOverrideTime = false, float fOverrideTime = 0.0f )
	{
		Vector4		vSrcCol		=	OlDef.ColorToVec4( m_ColorNow );
		Vector4		vDstCol		=	OlDef.ColorToVec4( pDstColor );


		//
		_OverrideCyalumeColor( ref vSrcCol, ref vDstCol );

	
		//
		m_pValAnim.AnimateVec4( vSrcCol, vDstCol, fDuration, bEaseInOut ? OlValueAnimator.eEASETYPE.EASEINOUT : OlValueAnimator.eEASETYPE.EASEIN, fVal );

		// Setting the time after AnimateVec4 lets a timeline seek jump into the middle of the
		// tween.
		if( true == bOverrideTime )
			m_pValAnim.SetTimeNow( fOverrideTime );


		// An instant or seeked tween has to be applied here. The per-frame update would not catch
		// it in the same frame.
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


	//
	//
	void _OverrideCyalumeColor( ref Vector4 vInOutColSrc, ref Vector4 vInOutColDst )
	{
		// RGB is replaced on both ends, so only alpha still animates. Alpha is scaled: override
		// alpha 0.5 and destination alpha 1 give 0.5.
		if( true == m_bOverrideColor )
		{
			Vector4		vOver		=	OlDef.ColorToVec4( m_ColorToOverride );


			//
			vInOutColSrc.x		=	vOver.x;
			vInOutColSrc.y		=	vOver.y;
			vInOutColSrc.z		=	vOver.z;
			
			vInOutColDst.x		=	vOver.x;
			vInOutColDst.y		=	vOver.y;
			vInOutColDst.z		=	vOver.z;

			//
			// Source alpha comes from m_ColorNow, which already carries the override alpha.
			vInOutColDst.w		*=	vOver.w;
		}
	}
}
