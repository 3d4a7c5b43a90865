/*
 * Places one character sprite, fits its quad to a texture, and plays actions chosen by performance
 * state and index. Init must run first: it finds the renderer and sets the state to DANCE.
 * InitPerformance then builds one OtCharaAction per non-null parameter in each of three lists, and
 * PlayPerformance picks one as the active action. Update ticks the active action through
 * MainUpdate only while the state is PERFORMANCE, OUTRO or KIZUNA, and StopPerformance stops it
 * and returns to DANCE.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;



public class OtCharaController : MonoBehaviour
{
	#region MonoBehaviour.
	public void Update()
	{
		this._ProcessState();
	}
	#endregion // MonoBehaviour.


	#region Parameter.
	// パラメータ用.	
	private Renderer m_pRenderer;
	/// <summary>
	/// The GameObject holding the renderer found in Init; it may be this object or a child.
	/// </summary>
	private GameObject m_pSpriteQuad;

	private OtDef.ePERFORMSTATE	m_eState;
	#endregion // Parameter.
	
	
	#region Initialize.
	public void Init( Vector2 vPosXY, float fScaleY, Texture2D pTex )
	{
		this._InitRenderer();
		if( m_pRenderer != null )
		{
			// 共有マテリアル.
			m_pRenderer.sharedMaterial.mainTexture = pTex;
		}

		transform.position = new Vector3( vPosXY.x, vPosXY.y, 0.0f );
		// Keeps x and y from the given position but sets z to zero relative to the parent.
		OtDef.NeutralizeLocalPosZ( transform );
		
		this._InitSpriteQuad( fScaleY, pTex );
		
		if( pTex == null )
		{
			m_pRenderer.enabled = false;
		}
		
		m_eState = OtDef.ePERFORMSTATE.DANCE;
	}


	private void _InitRenderer()
	{	
		m_pRenderer = OtDef.FindComponent<Renderer>( transform );
		if( m_pRenderer != null )
		{
			// Reading .material gives this renderer its own material instance. Storing it back as
			// the shared material means later texture and _CustomColor changes affect only this
			// character.
			m_pRenderer.sharedMaterial	= m_pRenderer.material;
			m_pRenderer.sharedMaterial.SetColor( "_CustomColor", Color.white );
			
			m_pSpriteQuad 			= m_pRenderer.gameObject;
		}
	}
	#endregion // Initialize.
	
	
	public void InitPerformance(
								  OtCharaActionParam[] pParamSKILL
								, OtCharaActionParam[] pParamOUTRO
								, OtCharaActionParam[] pParamKIZUNA
								)
	{
		// パフォーマンス演出1.
		m_pAct_SKILL.Clear();
		if( pParamSKILL != null )
		{
			for( int i = 0; i < pParamSKILL.Length; i ++ )
			{
				// Null entries are skipped, so list indices count only non-null entries: [a, null,
				// b] puts b at index 1 for PlayPerformance.
				if( pParamSKILL[ i ] != null )
				{
					var pAct = new OtCharaAction();
					pAct.Init( gameObject, pParamSKILL[ i ] );					
					m_pAct_SKILL.Add( pAct );
				}
			}
		}
	
		// パフォーマンス演出2.
		m_pAct_OUTRO.Clear();
		if( pParamOUTRO != null )
		{
			for( int i = 0; i < pParamOUTRO.Length; i ++ )
			{
				if( pParamOUTRO[ i ] != null )
				{
					var pAct = new OtCharaAction();
					pAct.Init( gameObject, pParamOUTRO[ i ] );					
					m_pAct_OUTRO.Add( pAct );
				}
			}
		}
	
		// 絆ディスプレイ.
		m_pAct_KIZUNA.Clear();
		if( pParamKIZUNA != null )
		{
			for( int i = 0; i < pParamKIZUNA.Length; i ++ )
			{
				if( pParamKIZUNA[ i ] != null )
				{
					var pAct = new OtCharaAction();
					pAct.Init( gameObject, pParamKIZUNA[ i ] );					
					m_pAct_KIZUNA.Add( pAct );
				}
			}
		}
	}
	
	
	public void PlayPerformance( OtDef.ePERFORMSTATE ePerformState, int sRankOrId )
	{
		// Nothing changes when the state has no list or the index is out of range; the state is
		// switched only after the action has started.
		if( this._DetermineActiveAction( ePerformState, sRankOrId ) )
		{
			m_pActiveAct.Stop();	// ソート後もう一回呼ばれる場合を考慮して先にStopしておく.
			m_pActiveAct.Play();
			m_eState = ePerformState;
		}
	}
	
	
	public void StopPerformance()
	{
		if( m_pActiveAct != null )
		{
			m_pActiveAct.Stop();
		}
		
		// The last active action stays referenced but is no longer ticked, because DANCE does
		// nothing in Update.
		m_eState = OtDef.ePERFORMSTATE.DANCE;
	}
	
	
	private void _InitSpriteQuad( float fScaleY, Texture2D pTex )
	{
		if( m_pSpriteQuad != null )
		{
			// 画像にフィットさせる.
			OtDef.SyncScaleByTexSize( m_pSpriteQuad.transform, pTex, fScaleY, true );
			
			// XY平面の原点計算.
			Vector3 vScale		= m_pSpriteQuad.transform.localScale;
			Vector3 vLocalPos	= m_pSpriteQuad.transform.localPosition;
			// Raises the quad by half its y scale after fitting, so scale y 2 gives local y 1;
			// local x and z are kept.
			vLocalPos.y			= vScale.y * 0.5f;
			m_pSpriteQuad.transform.localPosition = vLocalPos;
		}
	}


	// アクションを再生中はタイムゾーンから影響を受けないように.
	private void _ProcessState()
	{
		// DANCE and EMPTY tick nothing.
		if( m_eState == OtDef.ePERFORMSTATE.DANCE )
		{
			// Nothing.
		}
		// パフォーマンス演出1 / パフォーマンス演出2.
		else if( m_eState == OtDef.ePERFORMSTATE.PERFORMANCE
				 || m_eState == OtDef.ePERFORMSTATE.OUTRO )
		{
			if( m_pActiveAct != null )
			{
				m_pActiveAct.MainUpdate();
			}
		}
		else if( m_eState == OtDef.ePERFORMSTATE.KIZUNA )
		{
			if( m_pActiveAct != null )
			{
				m_pActiveAct.MainUpdate();
			}
		}
	}
	
	
	private bool _DetermineActiveAction( OtDef.ePERFORMSTATE eState, int sRankOrId )
	{
		List<OtCharaAction> pList	= null;
		if( eState == OtDef.ePERFORMSTATE.PERFORMANCE )
		{
			pList	= m_pAct_SKILL;
		}
		else if( eState == OtDef.ePERFORMSTATE.OUTRO )
		{
			pList	= m_pAct_OUTRO;
		}
		else if( eState == OtDef.ePERFORMSTATE.KIZUNA )
		{
			pList 	= m_pAct_KIZUNA;
		}

		if( pList != null )
		{
			// The index is checked against the list's current count; a negative index, or one past
			// the end, returns false.
			if( sRankOrId >= 0 && sRankOrId < pList.Count )
			{
				m_pActiveAct = pList[ sRankOrId ];
				return true;
			}
			return false;
		}
		
		return false;
	}
	
	
	// 演出リスト.
	private List<OtCharaAction> m_pAct_SKILL 		= new List<OtCharaAction>();
	private List<OtCharaAction> m_pAct_OUTRO 		= new List<OtCharaAction>();
	private List<OtCharaAction> m_pAct_KIZUNA 		= new List<OtCharaAction>();	
	private OtCharaAction m_pActiveAct;
};
