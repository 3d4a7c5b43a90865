/*
 * Shared helpers for creating prefabs, finding components and fitting a transform's scale to a
 * texture's aspect, plus the enums and Resources paths the other classes use.
 */
using UnityEngine;



public class OtDef
{
	#region Static function.
	public static T CreateComponent<T>( string pPrefabPath ) where T : MonoBehaviour
	{
		GameObject pPrefab	= (GameObject)Resources.Load( pPrefabPath );
		if( pPrefab != null )
		{
			GameObject pNewObj = (GameObject)Object.Instantiate( pPrefab );
			// Always adds a new component of type T to the instance, even when the prefab already
			// has one.
			return pNewObj.AddComponent<T>();
		}
		return null;
	}


	// T型のコンポーネントを探す(再帰).
	public static T FindComponent<T>( Transform pParent ) where T : Object
	{
		// Searches depth-first, checking the object itself before its children in order, and
		// returns the first match or null.
		if( pParent != null )
		{
			T retComponent = pParent.GetComponent<T>();
			if( retComponent != null )
			{
				return retComponent;
			}
			
			for( int i = 0; i < pParent.childCount; i ++ )
			{
				retComponent = FindComponent<T>( pParent.GetChild( i ) );
				if( retComponent != null )
				{
					return retComponent;
				}
			}
		}

		return ( null );
	}


	public static void NeutralizeLocalPosZ( Transform pObj )
	{
		Vector3 vLocalPos	= pObj.localPosition;
		vLocalPos.z 		= 0.0f;
		pObj.localPosition	= vLocalPos;
	}


	public static void SyncScaleByTexSize( Transform pObj, Texture2D pTex, float fSizeToMatch, bool bSizeIsY )
	{		
		Vector3 vScale = GetScaleByTexSize( pTex, fSizeToMatch, bSizeIsY );
		
		if( pObj != null )
		{
			pObj.localScale	= vScale;
		}
	}
	
	
	public static Vector3 GetScaleByTexSize( Texture2D pTex, float fSizeToMatch, bool bSizeIsY )
	{
		int sTexWidth = 1;
		int sTexHeight = 1;
		if( pTex != null )
		{
			sTexWidth	= pTex.width;
			sTexHeight	= pTex.height;
		}
	
		if( bSizeIsY )
		{
			// Keeps the requested side fixed and scales the other by the texture aspect. A 200×100
			// texture with size 1 gives (2,1,1) when bSizeIsY is true and (1,0.5,1) otherwise; a
			// null texture counts as 1×1.
			float fYScale = (float)sTexWidth / (float)sTexHeight;
			return new Vector3( fSizeToMatch * fYScale, fSizeToMatch, 1.0f );
		}
		
		float fXScale = (float)sTexHeight / (float)sTexWidth;
		return new Vector3( fSizeToMatch, fSizeToMatch * fXScale, 1.0f );
	}
	
	
	public static int GetCenterIdFromNum( int sNum )
	{
		// Integer division, so both 5 and 4 give 2.
		return sNum / 2;
	}
	#endregion // Static function.


	public enum eEASETYPE
	{
		EASE_IN,
		EASE_OUT,
	};
	
	
	public enum ePERFORMSTATE
	{
		EMPTY,
		DANCE,
		PERFORMANCE,
		OUTRO,
		KIZUNA,
	};
	
	
	public enum eROOTLAYER
	{
		STAGE,
		CYALUME,
		CHARA,
	};
	
	
	// ファイル名.
	public static string s_fRESPATH_PREFAB_STAGE		= "prefab/OtPrefabStage";
	public static string s_fRESPATH_PREFAB_CYALUME		= "prefab/OtPrefabCyalume";
	public static string s_fRESPATH_PREFAB_CHARA		= "prefab/OtPrefabChara";
};
