/*
 * Saves a character's jump, bounce and spin settings to a plain UTF-8 text file, one value per
 * line, and reads them back, then turns them into an OtCharaActionParam for playback. Export
 * writes the version tag, then 23 value lines in a fixed order. Import reads them back in exactly
 * that order, so a field that is added or moved must be changed in Export, Import and both bounce
 * helpers together. A file whose first line is not c_LATEST_VERSION is rejected with null rather
 * than parsed.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;



public class OtCharaActionTxt
{
	/// <summary>
	/// Written as the first line of every exported file. Import compares it by plain string
	/// equality, so changing it makes every older file load as null.
	/// </summary>
	public	const string	c_LATEST_VERSION	= "v1.0";


	public float scaleMultiply				= 1.0f;
	
	// ジャンプの設定.
	public bool jump_ON					= true;
	public float jumpHeight;
	public float jumpDuration				= 1.0f;
	public float jumpInterTime;
	
	// バウンドの設定.
	public bool bounce_ON					= true;
	public OtBounceParam bounce_1			= new OtBounceParam();
	public OtBounceParam bounce_2			= new OtBounceParam();
	public OtBounceParam bounce_3			= new OtBounceParam();
	public float bounceInterTime;
	
	// Ｙ軸回転の設定.
	public bool spin_ON						= true;
	public float spinDelay;
	public float spinDuration;
	public float spinInterTime;


// TXTテクスト.
#region	// TXTテクスト.
	
	public OtCharaActionParam ConvertToActionParam()
	{
		// Builds a new parameter object field by field; the three bounce entries go through Copy()
		// rather than passing this object's references.
		var pRetParam				= new OtCharaActionParam();
		
		pRetParam.scaleMultiply 	= this.scaleMultiply;
		pRetParam.jump_ON			= this.jump_ON;
		pRetParam.jumpDuration		= this.jumpDuration;
		pRetParam.jumpHeight		= this.jumpHeight;
		pRetParam.jumpInterTime		= this.jumpInterTime;
		pRetParam.bounce_ON			= this.bounce_ON;
		pRetParam.bounceInterTime	= this.bounceInterTime;
		pRetParam.bounce_1			= this.bounce_1.Copy();
		pRetParam.bounce_2			= this.bounce_2.Copy();
		pRetParam.bounce_3			= this.bounce_3.Copy();
		pRetParam.spin_ON			= this.spin_ON;
		pRetParam.spinDelay			= this.spinDelay;
		pRetParam.spinDuration		= this.spinDuration;
		pRetParam.spinInterTime		= this.spinInterTime;
		
		return pRetParam;
	}
	
	
	private static Vector2 _DecodeVector2( string pStr )
	{
		Vector2 vResult	= new Vector2( 0.0f, 0.0f );
		// RemoveEmptyEntries collapses doubled commas, so "1,,2" still gives x 1 and y 2. A line
		// with fewer than two parts leaves the result at (0,0), and parts past the second are
		// ignored.
		string[] pSplit	= pStr.Split( new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries );
		if( pSplit.Length >= 2 )
		{
			// The invariant culture matches _EncodeVector2, so "0.5,1.25" decodes to (0.5, 1.25)
			// on any machine locale.
			vResult.x	= float.Parse( pSplit[ 0 ], System.Globalization.CultureInfo.InvariantCulture );
			vResult.y	= float.Parse( pSplit[ 1 ], System.Globalization.CultureInfo.InvariantCulture );
		}
		return vResult;
	}


	/// <summary>
	/// The x,y pair uses a comma, so the values are written with the invariant culture to keep
	/// _DecodeVector2 working.
	/// </summary>
	private static string _EncodeVector2( Vector2 vVec )
	{
		return vVec.x.ToString( System.Globalization.CultureInfo.InvariantCulture ) + "," + vVec.y.ToString( System.Globalization.CultureInfo.InvariantCulture );
	}
	
	
	/// <summary>
	/// Appends four lines per bounce, in the order enabled, duration, scale, easeIn, which
	/// _ParseBounceParam reads in the same order. Bools are written as "True" or "False", which
	/// bool.Parse accepts.
	/// </summary>
	private static void _EncodeBounceParam( OtBounceParam pInParam, ref string pBigString )
	{
		pBigString += pInParam.enabled.ToString();	pBigString += "\n";
		pBigString += pInParam.duration.ToString();	pBigString += "\n";
		pBigString += _EncodeVector2( pInParam.bounceScale );		pBigString += "\n";
		pBigString += pInParam.easeIn.ToString();	pBigString += "\n";
	}	


	public static void Export( OtCharaActionTxt pTxt
							 , string pDstFile )
	{
		string fEncode	= string.Empty;
		// The plain float fields are written with ToString() in the current culture, and Import
		// reads them with float.Parse in the current culture too.
		fEncode		+= c_LATEST_VERSION;		fEncode += "\n";
		fEncode 	+= pTxt.scaleMultiply.ToString();			fEncode += "\n";
		fEncode 	+= pTxt.jump_ON.ToString();					fEncode += "\n";
		fEncode 	+= pTxt.jumpHeight.ToString();				fEncode += "\n";
		fEncode 	+= pTxt.jumpDuration.ToString();			fEncode += "\n";
		fEncode 	+= pTxt.jumpInterTime.ToString();			fEncode += "\n";
		fEncode 	+= pTxt.bounce_ON.ToString();				fEncode += "\n";			
		_EncodeBounceParam( pTxt.bounce_1, ref fEncode );
		_EncodeBounceParam( pTxt.bounce_2, ref fEncode );
		_EncodeBounceParam( pTxt.bounce_3, ref fEncode );
		fEncode 	+= pTxt.bounceInterTime.ToString();			fEncode += "\n";
		fEncode 	+= pTxt.spin_ON.ToString();					fEncode += "\n";
		fEncode 	+= pTxt.spinDelay.ToString();				fEncode += "\n";
		fEncode 	+= pTxt.spinDuration.ToString();			fEncode += "\n";
		fEncode 	+= pTxt.spinInterTime.ToString();			fEncode += "\n";
		
		// WriteAllBytes creates the file, or overwrites an existing one, with the whole text at
		// once.
		byte[] pBytes	= System.Text.Encoding.UTF8.GetBytes( fEncode );
		File.WriteAllBytes( pDstFile, pBytes );
		
		fEncode	= null;
	}
	
	
	private static void _ParseBounceParam( StringReader pReader, ref OtBounceParam pOutParam )
	{
		pOutParam.enabled		= bool.Parse( pReader.ReadLine() );
		pOutParam.duration		= float.Parse( pReader.ReadLine() );
		pOutParam.bounceScale	= _DecodeVector2( pReader.ReadLine() );
		pOutParam.easeIn		= bool.Parse( pReader.ReadLine() );
	}


	public static OtCharaActionTxt Import( byte[] pBytes )
	{
		var pRetTxt			= new OtCharaActionTxt();
		
		string pString		= System.Text.Encoding.UTF8.GetString( pBytes );
		StringReader pRead	= new StringReader( pString );
		

		string pVer 					= pRead.ReadLine();
		// Only a version mismatch gives null. A truncated file makes ReadLine return null, and the
		// next Parse call then throws; a non-numeric value throws FormatException.
		if( pVer != c_LATEST_VERSION )
		{
			return null;
		}

		pRetTxt.scaleMultiply			= float.Parse( pRead.ReadLine() );
		
		pRetTxt.jump_ON					= bool.Parse( pRead.ReadLine() );
		pRetTxt.jumpHeight 				= float.Parse( pRead.ReadLine() );
		pRetTxt.jumpDuration 			= float.Parse( pRead.ReadLine() );
		pRetTxt.jumpInterTime 			= float.Parse( pRead.ReadLine() );
		
		pRetTxt.bounce_ON				= bool.Parse( pRead.ReadLine() );			
		// Each bounce is parsed into a new instance, so the field initializer defaults are
		// replaced rather than edited.
		pRetTxt.bounce_1				= new OtBounceParam();
		_ParseBounceParam( pRead, ref pRetTxt.bounce_1 );
		pRetTxt.bounce_2				= new OtBounceParam();
		_ParseBounceParam( pRead, ref pRetTxt.bounce_2 );
		pRetTxt.bounce_3				= new OtBounceParam();
		_ParseBounceParam( pRead, ref pRetTxt.bounce_3 );
		pRetTxt.bounceInterTime 		= float.Parse( pRead.ReadLine() );
		
		pRetTxt.spin_ON					= bool.Parse( pRead.ReadLine() );			
		pRetTxt.spinDelay 				= float.Parse( pRead.ReadLine() );			
		pRetTxt.spinDuration 			= float.Parse( pRead.ReadLine() );			
		pRetTxt.spinInterTime 			= float.Parse( pRead.ReadLine() );			

		pRead.Close();

		return pRetTxt;
	}
	
	
	// StreamingAssetsなどからのパス指定で呼びます.
	public static OtCharaActionTxt Import( string pFilePath )
	{
		// Returns null when the path does not exist; otherwise the bytes go through the same
		// version check and parsing as the byte overload.
		if( File.Exists( pFilePath ) )
		{
			byte[] pBytes = File.ReadAllBytes( pFilePath );
			return Import( pBytes );
		}
		return null;
	}
#endregion	// TXTテクスト.
};
