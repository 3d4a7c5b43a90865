/*
 * Wraps Unity's Debug logging behind a global verbosity level, s_IsDebug, which the logging
 * methods check before writing. Methods marked Conditional("DEBUG") have their calls removed at
 * compile time unless DEBUG is defined.
 */
using UnityEngine;

public class OlDebug
{
	/// <summary>
	/// Ordered from most to least verbose: ALL allows every checked log, WARNING_ERROR drops plain
	/// logs, ERROR keeps only assert failures, and OFF silences all checked output.
	/// </summary>
	public enum eDEBUGTYPE
	{
		ALL,
		WARNING_ERROR,		//Warning, Error
		ERROR,
		OFF
	}

	public static eDEBUGTYPE s_IsDebug = eDEBUGTYPE.ALL;
	/// <summary>
	/// Counts failed AssertPlus checks and is never reset here.
	/// </summary>
	public static int s_AssertPlusVal;

	[System.Diagnostics.Conditional ("DEBUG")]
	public static void Log( object pObj )
	{
		if( s_IsDebug == eDEBUGTYPE.ALL )
			Debug.Log(pObj.ToString());
	}

	[System.Diagnostics.Conditional ("DEBUG")]
	public static void Warning( bool bCond, object pObj )
	{
		if( s_IsDebug == eDEBUGTYPE.ALL || s_IsDebug == eDEBUGTYPE.WARNING_ERROR )
			if( !bCond )
				Debug.LogWarning(pObj.ToString());
    }

	[System.Diagnostics.Conditional ("DEBUG")]
	public static void Assert( bool bCond, object pObj )
	{
		// Any level except OFF reports failures, so assert failures still appear at ERROR level.
		if( s_IsDebug != eDEBUGTYPE.OFF )
			if( !bCond )
				Debug.LogError(pObj.ToString());
    }

	[System.Diagnostics.Conditional ("DEBUG")]
	public static void LogColor( object pObj, string pColor = "white" )
	{
		if( s_IsDebug == eDEBUGTYPE.ALL )
			Debug.Log( "<color=" + pColor + ">" + pObj.ToString() + "</color>" );
	}

	[System.Diagnostics.Conditional ("DEBUG")]
	public static void ForceLogColor( object pObj, string pColor = "white" )
	{
			// Skips the s_IsDebug check, so it still logs when the level is OFF, though only in
			// DEBUG builds.
			Debug.Log( "<color=" + pColor + ">" + pObj.ToString() + "</color>" );
	}

	public static void ClearConsoleLog()
	{
	}

	[System.Diagnostics.Conditional ("DEBUG")]
	public static void CommandLog( string pMessage, string pColor = "white" )
	{
		pMessage = "<color=" + pColor + ">[■]</color> " + pMessage;
	}

	[System.Diagnostics.Conditional ("DEBUG")]
	public static void CommandWarning( bool bCond, string pMessage )
	{
		pMessage = "<color=yellow>[■]</color> " + pMessage;
	}

	[System.Diagnostics.Conditional ("DEBUG")]
	public static void CommandAssert( bool bCond, string pMessage )
	{
		pMessage = "<color=red>[■]</color> " + pMessage;
	}

	[System.Diagnostics.Conditional ("DEBUG")]
	public static void AssertPlus( bool bCond, object pObj )
	{
		if( s_IsDebug != eDEBUGTYPE.OFF )
			if( !bCond )
			{
				// Incremented only when the message is actually logged, so failures are not
				// counted while s_IsDebug is OFF.
				s_AssertPlusVal++;
				Debug.LogError( pObj.ToString() );
			}
	}
}
