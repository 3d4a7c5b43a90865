/*
 * Scene component, reached through the static I, that owns a list of timed 2D effects and parents
 * their objects under canvas roots chosen by effect type. InternalSetEffect2D registers an effect
 * and optionally instantiates its prefab first. Each frame Update reads the live clock from
 * OmniLiveManager, starts effects whose start time has arrived and ticks them, then destroys those
 * with a duration once it has elapsed. InternalDeletePlayedEffects removes started effects on
 * demand. OnDestroy destroys every tracked object and clears I.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ol2DManager : MonoBehaviour 
{
	//--	local
	List<Ol2DEffect>	m_pFxList	= new List<Ol2DEffect>();	

	//--	singleton
	public static Ol2DManager I = null;

	//--	external resources
	public Canvas			theCanvas;
	public GameObject		rootINTRO;		
	public GameObject		rootPERFORMANCE;
	public GameObject		rootTOP_LAYER;
		
	//================================================================================
	//--	
	//================================================================================
    void Awake()
    {
		//--	singleton
		I = this;
	}

	//================================================================================
	//--	
	//================================================================================
    void OnDestroy()
    {
		_DestroyAllFxInList();	

		// Clearing the static reference lets callers test Ol2DManager.I for null once this object
		// is gone; it is set again only by another instance's Awake.
		I = null;
	}

	//================================================================================
	//--	
	//================================================================================
	void Start () 
	{
		
	}

	//================================================================================
	//--	
	//================================================================================
	void Update () 
	{
		// Live time comes only from OmniLiveManager; without it no effect starts, ticks or expires
		// this frame.
		if( OmniLiveManager.I == null )
		{
            return;
        }

		float	fTime_Now = OmniLiveManager.GetLiveTime();	

        for( int i = 0; i < m_pFxList.Count; i++ )
        {
			// Starts each effect once, on the first frame the live clock reaches its fStartTime,
			// because IsPlaying stays true after PlayFx.
			if( m_pFxList[i].IsPlaying() == false && m_pFxList[i].fStartTime <= fTime_Now )
			{
				m_pFxList[i].PlayFx( fTime_Now );
            }

			m_pFxList[i].MainUpdate();
		}

		// Every effect with a duration becomes a candidate, started or not, and the loop below
		// keeps only those whose counter has reached fDuration. Removal works from this copy so
		// m_pFxList is not changed while it is being walked.
		List<Ol2DEffect>	pListToDelete	= new List<Ol2DEffect>();	

        for( int i = 0; i < m_pFxList.Count; i++ )
        {
			if ( m_pFxList[i].bUseDuration == true )
			{
				pListToDelete.Add( m_pFxList[i] );
			}
		}

        for( int i = 0; i < pListToDelete.Count; i++ )
        {
			if ( pListToDelete[i].IsReachedDuration() )
			{
				m_pFxList.Remove( pListToDelete[i] );
				// The entry leaves the list first, then its scene object is destroyed; the
				// Ol2DEffect itself is simply dropped.
				Destroy( pListToDelete[i].pTheEffect );
			}
		}
		pListToDelete.Clear();
	}

	//================================================================================
	//--	
	//================================================================================
    private void _DestroyAllFxInList()
    {
		for( int i = 0; i < m_pFxList.Count; i++ )
		{
			Destroy( m_pFxList[i].pTheEffect );
        }
		
		m_pFxList.Clear();
	}

	//================================================================================
	//--	
	//================================================================================
    private GameObject _GetRootByType( OlDef.eEFFECT2D_TYPE eType )
    {
        // Only INTRO and PERFORMANCE have a root here; any other type yields null.
        if( eType == OlDef.eEFFECT2D_TYPE.INTRO )
        {
			return	rootINTRO;
		}
		else
        if( eType == OlDef.eEFFECT2D_TYPE.PERFORMANCE )
        {
			return rootPERFORMANCE;
		}

		return	null;	//--	make compiler happy
	}	

	//================================================================================
	//--	
	//================================================================================
    private GameObject _AttachNPrepareFxObject( GameObject pFxPrefab, OlDef.eEFFECT2D_TYPE eType, bool bInstantiate )
    {
        GameObject	pObject	= pFxPrefab;
        // Without instantiation the passed object itself is reparented and returned, so the
        // caller's reference and the tracked object are the same.
        if( bInstantiate == true )
        {
			pObject	= Instantiate( pFxPrefab );
		}

		//--	attach to proper root
		GameObject	pRoot	= _GetRootByType( eType );
		pObject.transform.SetParent( pRoot.transform, false );	//--	keep local transform pose

		return	pObject;
	}

	//================================================================================
	//--	
	//================================================================================
    public void InternalDeletePlayedEffects( bool bAlsoDeleteFxWithDuration = false )
    {
		// Removes effects that have already started. Timed ones are kept unless
		// bAlsoDeleteFxWithDuration is true, and effects not yet started always stay.
		List<Ol2DEffect>	pListToDelete	= new List<Ol2DEffect>();	

        for( int i = 0; i < m_pFxList.Count; i++ )
		{
			if ( m_pFxList[i].IsPlaying() == true )
			{
				bool	bAddToDelete	= true;

				if ( m_pFxList[i].bUseDuration == true &&
					 bAlsoDeleteFxWithDuration == false )
				{
					bAddToDelete	= false;
					
				}

				if( bAddToDelete == true )
				{				
					pListToDelete.Add( m_pFxList[i] );
				}
			}
		}

		for( int i = 0; i < pListToDelete.Count; i++ )
		{
			m_pFxList.Remove( pListToDelete[i] );
		}
		// Objects are destroyed only after all their entries have left the list.
		for( int i = 0; i < pListToDelete.Count; i++ )
		{
			Destroy( pListToDelete[i].pTheEffect );
		}
		pListToDelete.Clear();
	}

	//================================================================================
	//--	
	//================================================================================
    public Ol2DEffect InternalSetEffect2D( OlDef.eEFFECT2D_TYPE eType, Ol2DEffect pEffect2D, bool bInstantiatePrefab = false )
    {
        // An entry without an object is returned unchanged and never tracked, so it never plays.
        if( pEffect2D.pTheEffect != null )
        {
			// The returned object is stored. When bInstantiatePrefab is true, pTheEffect
			// then refers to the instantiated copy, not to the prefab.
			pEffect2D.pTheEffect = _AttachNPrepareFxObject( pEffect2D.pTheEffect, eType, bInstantiatePrefab );

			// From here on Update schedules it against the live clock.
			m_pFxList.Add( pEffect2D );
		}

        return pEffect2D;
	}
}	//--	end class
