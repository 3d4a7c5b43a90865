/*
 * Static naming rules for asset bundles and prefabs, plus parsers that pull skeleton type,
 * skeleton size, character ids, song id and the last name segment out of a name. Every parser
 * falls back to a default when its pattern is absent or fails to parse: SMALL, 1, 0, an empty list
 * or an empty string. GetHeightSizeFromName combines the per-type base height with the parsed
 * skeleton size.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class OlAssetBundleDef 
{
	// character skeleton's types
	public enum eSKELETONTYPE
	{
		/// <summary>
		/// Enum order must match s_pSKELETONTYPE and s_pHEIGHTBASE_PERSKELETON, because conversion
		/// casts an array index straight to this enum and height lookup indexes by it.
		/// </summary>
		SMALL,
		THIN,
		LARGE,
		XTRA,
	};

	//--	asset bundle name must start with these prefix
	public static string					s_pNAME_TXT_OUTRO                   = "outro_txt_";
	public static string					s_pNAME_TXT_SKILL                   = "perform_txt_";
	public static string					s_pNAME_TXT_KIZUNA                  = "kizuna_txt_";
	
	//--	special bundle's name
	public static string					s_pNAME_FOR_MULTI_SETTINGS			= "setting_drivealive";

	//--	bundle name split designation
    public static int                       s_sNAMEID_SKELETONTYPE              = 0;
    public static int                       s_sNAMEID_DANCEMOTION               = 1;
    public static string                    s_pNAME_DANCEMOTION                 = "chmot";
    public static int                       s_sNAMEID_FACIALMOTION              = 3;
    public static string                    s_pNAME_FACIALMOTION                = "face";

    public static string                    s_pNAME_SEPARATOR                   = "_";
    public static string                    s_pNAME_OPT_CHARA_ATTACHMENT        = "att";

    //--    regular expression pattern for bundle's name split
    public static Regex                     s_REGEX_SKELETONSIZE                = new Regex(@"\d+p\d+");                        //--  format : nnnpn, like 100p5
    /// <summary>
    /// Matches the first ch followed by digits anywhere in the name, e.g. ch25 gives 25.
    /// </summary>
    public static Regex                     s_REGEX_CHARAID                     = new Regex(@"ch\d+");                          //--  format : chnn, like ch2, ch10, ch25, ch51
    /// <summary>
    /// Matches da followed by digits anywhere, e.g. da20 gives 20.
    /// </summary>
    public static Regex                     s_REGEX_SONGID                      = new Regex(@"da\d+");                          //--  format : dann, like da1, da2, da20

    /// <summary>
    /// Type letters in enum order: s, t, l, x map to SMALL, THIN, LARGE, XTRA.
    /// </summary>
    public static string[]                  s_pSKELETONTYPE                     = { "s", "t", "l", "x" };
	/// <summary>
	/// Base height per skeleton type, indexed by the enum value.
	/// </summary>
	public static float[]					s_pHEIGHTBASE_PERSKELETON			= { 0.749f, 1.0f, 1.0f, 0.9f };

	//================================================================================
	//--	
	//================================================================================
	public static eSKELETONTYPE SkeletonTypeStringToEnum( string pSkeletonType )
	{
        // A value of -1 marks that no letter matched.
        int			iEnum	= -1;

        for( int i = 0; i < s_pSKELETONTYPE.Length; i++ )
        {
			if( pSkeletonType == s_pSKELETONTYPE[i] )
			{
				iEnum       = i;
				break;
			}
		}

		if( iEnum != -1 )
		{
			// The array index becomes the enum value directly, so t (index 1) gives THIN.
			return	(eSKELETONTYPE)iEnum;
        }

		//--	default
		return	eSKELETONTYPE.SMALL;
	}	

	//================================================================================
	//--	
	//================================================================================
    public static string GetSkeletonTypeFromName( string pPrefabName )
    {
		for( int i = 0; i < s_pSKELETONTYPE.Length; i++ )
		{
            // The letter must sit between separators: foo_t_100p5 gives t, but a letter at the
            // very start or end of a name is not found. The first letter in array order wins.
            string		pSepa	= s_pNAME_SEPARATOR + s_pSKELETONTYPE[i] + s_pNAME_SEPARATOR;

            if ( pPrefabName.Contains( pSepa ) == true )
            {
				return	s_pSKELETONTYPE[i];
			}
		}

		return	string.Empty;
	}

	//================================================================================
	//--	
	//================================================================================
    public static float GetSkeletonSizeFromName( string pPrefabName )
    {
        float		fSkeletonSize	    = 1f;

        Match		pMatch	            = OlAssetBundleDef.s_REGEX_SKELETONSIZE.Match( pPrefabName );

        if( pMatch.Success )
        {
			string		pSkelSizeStr	= pMatch.Value;
			// The p stands for the decimal point, so a match of 100p5 becomes 100.5.
			pSkelSizeStr					= pSkelSizeStr.Replace( "p", "." );
			
			// float.TryParse uses the invariant culture, so "100.5" reads the same under any
			// device locale; an unparsable value falls back to 1.
			if( float.TryParse( pSkelSizeStr, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out fSkeletonSize ) == false )
			{
				fSkeletonSize				= 1f;	//--	set back to default
			}
		}

		return	fSkeletonSize;
	}	

	//================================================================================
	//--	
	//================================================================================
    public static float GetHeightSizeFromName( string pPrefabName )
    {
        string						pSkeletonType	    = GetSkeletonTypeFromName( pPrefabName );
        OlAssetBundleDef.eSKELETONTYPE   eSkelType	        = SkeletonTypeStringToEnum( pSkeletonType );
        float						fHeightPerSkeleton	= OlAssetBundleDef.s_pHEIGHTBASE_PERSKELETON[ (int)eSkelType ];
        float						fSkeletonSize	    = GetSkeletonSizeFromName( pPrefabName );

        // For ab_t_100p5 the result is 1.0 × 100.5 = 100.5, and for ab_s_100p5 it is 0.749 × 100.5
        // = 75.2745. A name without size falls back to size 1.
        return                                              ( fSkeletonSize * fHeightPerSkeleton ); 
	}

	//================================================================================
	//--	
	//================================================================================
    public static int GetCharaIdFromName( string pPrefabName )
    {
		// Only the first match counts; an absent or overflowing number gives 0.
		int				iCharaId		    = 0;

        Match			pMatch	            = OlAssetBundleDef.s_REGEX_CHARAID.Match( pPrefabName );

        if ( pMatch.Success )
        {
			string		pCharaIdStr	        = pMatch.Value;
			pCharaIdStr					    = pCharaIdStr.Replace( "ch", string.Empty );
			
			if( int.TryParse( pCharaIdStr, out iCharaId ) == false )
			{
				iCharaId				= 0;	//--	set back to default
			}
		}
		else
        {
        }

        return	iCharaId;
    }

	//================================================================================
	//--	
	//================================================================================
    public static List<int> GetCharaIdArrayFromName( string pPrefabName )
    {
		// Collects every match in order, duplicates included, so ch2_ch10_ch2 gives [2, 10, 2]; an
		// unparsable match adds 0.
		var pArray_CharaId	= new List<int>();

		var pMatches = OlAssetBundleDef.s_REGEX_CHARAID.Matches( pPrefabName );
		
		for ( int m = 0; m < pMatches.Count; m++ )
		{
			string		pCharaIdStr	        = pMatches[m].Value;
			pCharaIdStr					    = pCharaIdStr.Replace( "ch", string.Empty );

			int			iCharaId	        = 0;
			if( int.TryParse( pCharaIdStr, out iCharaId ) == false )
			{
				iCharaId				= 0;	//--	set back to default
			}
			pArray_CharaId.Add( iCharaId );
		}
		
        return	pArray_CharaId;
    }

	//================================================================================
	//--	
	//================================================================================
    public static int GetSongIdFromName( string pAssetNameDATA )
    {
		// Only the first da match counts; an absent or overflowing number gives 0.
		int				iSongId					= 0;

		Match			pMatch					= OlAssetBundleDef.s_REGEX_SONGID.Match( pAssetNameDATA );

        if ( pMatch.Success )
        {
			string		pSongIdStr	        = pMatch.Value;
			pSongIdStr					    = pSongIdStr.Replace( "da", string.Empty );
			
			if( int.TryParse( pSongIdStr, out iSongId ) == false )
			{
				iSongId				= 0;	//--	set back to default
			}
		}
		else
        {
        }

        return	iSongId;
    }

	//================================================================================
	//--	
	//================================================================================
    public static string GetStageSizeFromLastSplitInName( string pAssetName )
    {
        // Empty entries are dropped, so stage_a_big_ yields big, and a name made only of
        // separators yields an empty string.
        var					pArray			= pAssetName.Split( new string[]{ OlAssetBundleDef.s_pNAME_SEPARATOR }, System.StringSplitOptions.RemoveEmptyEntries );
        var					iLength	        = pArray.Length;

		if( iLength > 0 )
		{
			return	pArray[ iLength-1 ];
		}

		return	string.Empty;
	}

}	//--	end class
