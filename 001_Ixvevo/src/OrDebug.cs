/*
 * Wraps Unity logging behind a global switch and the DEBUG symbol, and adds optional rich-text
 * colour to messages.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class OrDebug : MonoBehaviour {
	public static bool s_bIsDebug = true;
	public static bool isDebug { get { return s_bIsDebug; } }

	/// <summary>
	/// With Conditional("DEBUG"), calls to these methods, including the evaluation of their
	/// arguments, are removed from builds where DEBUG is not defined.
	/// </summary>
	[Conditional("DEBUG")]
	public static void Log( object pObj )
	{
		if ( s_bIsDebug )
		{
			Debug.Log( pObj );
		}
	}

	[Conditional("DEBUG")]
	public static void LogColor( object pObj, string pColor = "white" )
	{
		if ( s_bIsDebug )
		{
			string strLog = pObj.ToString();
			if ( strLog.IndexOfAny( new [] { '\n' } ) >= 0 )
			{
				// Each line is wrapped in its own colour tag, so "a\nb" with "red" becomes
				// "<color=red>a</color>\n<color=red>b</color>".
				strLog = strLog.Replace( oldValue: "\n", newValue: "</color>\n<color=" + pColor + ">" );
			}
			strLog = "<color=" + pColor + ">" + strLog + "</color>";
			Debug.Log( (object) strLog );
		}
	}

	[Conditional("DEBUG")]
	public static void Warning( bool bCond, object pObj )
	{
		if ( s_bIsDebug == false ) return;
		// Warning and Assert log only when the condition is false.
		if ( !bCond )
			Debug.LogWarning( pObj );
	}

	[Conditional("DEBUG")]
	public static void Assert( bool bCond, object pObj )
	{
		if ( s_bIsDebug == false ) return;
		if ( !bCond )
			Debug.LogError( pObj );
	}
}
