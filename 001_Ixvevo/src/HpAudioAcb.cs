/*
 * Holds a CRI ACB together with its cue sheet name and the cue names copied from its cue info list
 * at construction. Destroy clears that state and can also dispose the ACB, after which IsEmpty
 * reports true.
 */
using UnityEngine;
using System.Collections.Generic;

public class HpAudioAcb
{
    public CriAtomExAcb         theAcb;

	/// <summary>
	/// Set to true by HpAudioManager's byte-array LoadAcbData overload.
	/// </summary>
	private bool                useCachedBytes;

	public string               cueSheetName = string.Empty;
	public List<string>         cueNameList = new List<string>();

	public	HpAudioAcb( CriAtomExAcb pCriAcb, string pSheetName, bool useBytes = false )
	{
		Init( pCriAcb, pSheetName, useBytes );
	}

	private void Init( CriAtomExAcb pCriAcb, string pSheetName, bool useBytes )
	{
		theAcb		= pCriAcb;
		cueSheetName= pSheetName;
        useCachedBytes = useBytes;

		cueNameList.Clear();
		var cueInfoList = pCriAcb.GetCueInfoList();
		for( int i = 0; i < cueInfoList.Length; ++ i )
		{
			cueNameList.Add( cueInfoList[i].name );
		}

	}

	public void Destroy( bool bDisposeAcb = true )
	{
		cueSheetName	= string.Empty;
		cueNameList.Clear();

		if( theAcb != null )
		{
			if (bDisposeAcb)
			{
				// When false, the ACB object is left undisposed; UnloadAudioData passes false
				// after removing its cue sheet.
				theAcb.Dispose();
			}
			theAcb = null;
		}
	}

	public bool IsEmpty( )
	{
		// An empty name marks a wrapper that has been destroyed or was never given a name.
		return ( cueSheetName == string.Empty );
	}

    public bool IsUseCachedBytes()
    {
        return useCachedBytes;
    }
	
	public override string ToString( )
	{
		string strRtn = ""; 
		
		strRtn += cueSheetName + "\n";
		strRtn += "------------------------------------------\n";
		
		for( int i = 0; i < cueNameList.Count; ++ i )
		{
			strRtn += i + "> " + cueNameList[i];
			strRtn += "\n";
		}
		
		
		return strRtn;
	}

}
