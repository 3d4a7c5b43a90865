/*
 * Logging wrappers that print only while s_IsDebug is true; Warning and Assert log only when their
 * condition is false.
 */
using System.Diagnostics;
using UnityEngine;



public class OtDebug
{
	public static bool s_IsDebug = true;


	/// <summary>
	/// With Conditional("DEBUG"), the calls and their argument evaluation are removed wherever
	/// DEBUG is not defined for the calling code.
	/// </summary>
	[Conditional("DEBUG")]
	public static void Log( object pObj )
	{	
		if( s_IsDebug )
		{
			UnityEngine.Debug.Log( pObj );
		}
	}


	[Conditional("DEBUG")]
	public static void Warning( bool bCond, object pObj )
	{
		if( s_IsDebug == false )
		{
			return;
		}

		if( !bCond )
		{
			UnityEngine.Debug.LogWarning( pObj );
		}
	}


	[Conditional("DEBUG")]
	public static void Assert( bool bCond, object pObj )
	{
		if( s_IsDebug == false )
		{
			return;
		}

		if( !bCond )
		{
			UnityEngine.Debug.LogError( pObj );
		}
	}
};
