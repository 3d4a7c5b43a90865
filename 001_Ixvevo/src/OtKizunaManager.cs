/*
 * Records indices into the chara controller list from OmniLiveManager2D.I, and plays the KIZUNA
 * performance on all of them together.
 */
using System.Collections.Generic;
using UnityEngine;



public class OtKizunaManager
{
	private bool _IsIdValid( int sCharaControlId )
	{
		if( OmniLiveManager2D.I != null )
		{
			var pCharaControlList = OmniLiveManager2D.I.Internal_GetCharaControllers();
			// Ids are checked only at registration, against the list's size at that moment; an
			// invalid id is silently dropped.
			if( sCharaControlId >= 0 && sCharaControlId < pCharaControlList.Count )
			{
				return true;
			}
			return false;
		}
		return false;
	}
	
	
	public void RegisterCharaForKizuna( int sCharaControlId_1, int sCharaControlId_2 )
	{
		if( _IsIdValid( sCharaControlId_1 ) )
		{
			// Duplicates are not filtered, so a repeated id is played once per registration.
			m_pCharaControlId.Add( sCharaControlId_1 );
		}
		
		if( _IsIdValid( sCharaControlId_2 ) )
		{
			m_pCharaControlId.Add( sCharaControlId_2 );
		}
	}
	
	
	public void PlayPerformance( int sRankOrId )
	{
		if( OmniLiveManager2D.I != null )
		{
			var pCharaControlList = OmniLiveManager2D.I.Internal_GetCharaControllers();
			for( int i = 0; i < m_pCharaControlId.Count; i ++ )
			{
				// Each registered controller picks its KIZUNA action by the same rank or id.
				pCharaControlList[ m_pCharaControlId[ i ] ].PlayPerformance( OtDef.ePERFORMSTATE.KIZUNA, sRankOrId );
			}
		}
	}


	private List<int> m_pCharaControlId		= new List<int>();
};
