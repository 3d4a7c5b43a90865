/*
 * Builds a row of identical glow-stick objects from one Resources prefab under a new controller
 * object, and drives their texture and color through a single material. Create makes the copies
 * and spaces them evenly around a center. Init must follow: it gathers their renderers, takes the
 * first renderer's shared material, and sets the color, the texture and each object's scale.
 * Because changes go to that shared material and not to per-renderer instances, every copy using
 * it changes together.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;



public class OtCyalumeController : MonoBehaviour
{
	#region Parameter.
	private List<GameObject> m_pPrefabObjs	= new List<GameObject>();
	private List<Renderer> m_pRenderers		= new List<Renderer>();
	private Material m_pSharedMat;
	#endregion // Parameter.
	
	
	#region Initialize.
	public static OtCyalumeController Create( string pPrefabPath
						, int sObjNum
						, Vector2 vCenterPos
						, float fInterDist )
	{
		// Returns null when the prefab is not found; a count of zero or less gives a controller
		// with no children.
		GameObject pPrefabObj = (GameObject)Resources.Load( pPrefabPath );
		
		if( pPrefabObj != null )
		{			
			GameObject pNewObj				= new GameObject( "OlCyalumeController" );
			OtCyalumeController pController	= pNewObj.AddComponent<OtCyalumeController>();
			
			for( int i = 0; i < sObjNum; i ++ )
			{
				GameObject pNewPrefab = (GameObject)Object.Instantiate( pPrefabObj );
				pNewPrefab.transform.SetParent( pController.transform, false );
				pController.m_pPrefabObjs.Add( pNewPrefab );
			}
			pController._ArrangePrefabPos( vCenterPos, fInterDist );
			
			return pController;
		}
		
		return null;
	}
	
	
	public static List<Vector3> ArrangePosAlignCentered( Vector3 vCenterPos, float fInterDist, int sPosNum )
	{
		List<Vector3> retArray	= new List<Vector3>();
		
		if( sPosNum > 0 )
		{
			// Centers the row on vCenterPos.x: 3 items 2 apart around x 0 land at -2, 0 and 2, and
			// 4 items land at -3, -1, 1 and 3. y and z are copied from the center.
			float fToSubtract	= ( (float)sPosNum - 1.0f ) * 0.5f;
			float fStartX = vCenterPos.x - fToSubtract * fInterDist;
			float fY	  = vCenterPos.y;
			Vector3 vNewPos	= new Vector3( fStartX, fY, vCenterPos.z );
			for( int i = 0; i < sPosNum; i ++ )
			{
				retArray.Add( vNewPos );
				vNewPos.x	+= fInterDist;
			}
		}
		
		return retArray;
	}
	
	
	private void _ArrangePrefabPos( Vector3 vCenterPos, float fInterDist )
	{
		if( m_pPrefabObjs.Count > 0 )
		{	
			List<Vector3> pNewPosArray = ArrangePosAlignCentered( vCenterPos, fInterDist, m_pPrefabObjs.Count );
			for( int i = 0; i < pNewPosArray.Count; i ++ )
			{
				// Positions are set in world space, then local z is set to zero relative to the
				// controller.
				m_pPrefabObjs[ i ].transform.position = pNewPosArray[ i ];
				OtDef.NeutralizeLocalPosZ( m_pPrefabObjs[ i ].transform );
			}
			
			pNewPosArray.Clear();
			pNewPosArray	= null;
		}
	}
	#endregion // Initialize.
	
	
	#region Init.
	public void Init( float fScaleY
					, Texture2D pTexture
					, Color pColor )
	{	
		this._InitRenderer();
		
		this.SetColor( pColor );
		if( m_pSharedMat != null )
		{
			m_pSharedMat.mainTexture 	= pTexture;	// シェアでメインテクスチャ差し替え.
		}
		
		for( int i = 0; i < m_pPrefabObjs.Count; i ++ )
		{
			// With a null texture the size falls back to a 1:1 aspect, so each object becomes
			// fScaleY by fScaleY; the renderers are then hidden.
			OtDef.SyncScaleByTexSize( m_pPrefabObjs[ i ].transform, pTexture, fScaleY, true );
		}
		
		if( pTexture == null )
		{
			for( int i = 0; i < m_pRenderers.Count; i ++ )
			{
				m_pRenderers[ i ].enabled = false;
			}
		}
	}
	#endregion // Init.
	
	
	#region Set.
	private void _InitRenderer()
	{
		m_pRenderers.Clear();
		m_pSharedMat 	= null;
		for( int i = 0; i < m_pPrefabObjs.Count; i ++ )
		{
			Renderer pRenderer = m_pPrefabObjs[ i ].GetComponent<Renderer>();
			if( pRenderer != null )
			{
				m_pRenderers.Add( pRenderer );
			}
		}
		
		if( m_pRenderers.Count > 0 )
		{
			// Only the first renderer's material is kept, and SetColor and the texture change both
			// go through it.
			m_pSharedMat 	= m_pRenderers[ 0 ].sharedMaterial;
		}
	}


	public void SetColor( Color pColor )
	{
		// Does nothing until Init has found a material.
		if( m_pSharedMat != null )
		{
			m_pSharedMat.SetColor( "_CustomColor", pColor );
		}
	}
	#endregion // Set.
};
