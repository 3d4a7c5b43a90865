using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class HpDebug
{
	public static bool IsDebugBuild() {
		return Debug.isDebugBuild;
	}

	/// <summary>
	/// ログ表示.
	/// </summary>
	[Conditional( "DEBUG" )]
	public static void Log( string message )
	{
		if( HpDef.isDebug ) {
			Debug.Log( message );
		}
	}

	/// <summary>
	/// 警告ログ表示.
	/// </summary>
	[Conditional( "DEBUG" )]
	public static void Warning( bool cond, string message )
	{
		if( HpDef.isDebug == false ) {
			return;
		}

		if( cond == false ) {
			Debug.LogWarning( message );
		}
	}

	/// <summary>
	/// アサート.
	/// </summary>
	[Conditional( "DEBUG" )]
	public static void Assert( bool cond, string message )
	{
		if( HpDef.isDebug == false ) {
			return;
		}

		if( cond == false ) {
			Debug.LogError( message );
		}
	}
	/// <summary>
	/// ログ表示.
	/// </summary>
	[Conditional( "DEBUG" )]
	public static void LogColor( string message, string pColor = "white" )
	{
		if( HpDef.isDebug ) {

			string blueColorTag = "<color=" + pColor + ">";    //始まりのタグ
			string endColorTag = "</color>";            //終わりのタグ

			string[] tagSplitMessage = message.Split( new string[] { "\n" } , 3 , System.StringSplitOptions.RemoveEmptyEntries );
			string tagMessage = blueColorTag;
			for( int i = 0; i < tagSplitMessage.Length ; i++ ) {
				tagMessage += tagSplitMessage[ i ];
				if( i == 0 || i == 1 ) {
					tagMessage += ( endColorTag + "\n" + blueColorTag );
				}
				else {
					tagMessage += "\n";
				}
			}
			tagMessage += endColorTag;
			Debug.Log( tagMessage );
		}
	}

	public static void ClearConsole() {
#if UNITY_EDITOR

		System.Reflection.Assembly pAssembly = System.Reflection.Assembly.GetAssembly( typeof(UnityEditor.SceneView) );

		System.Type pType = pAssembly.GetType( "UnityEditorInternal.LogEntries" );

		System.Reflection.MethodInfo pMethodInfo = pType.GetMethod( "Clear" );

		pMethodInfo.Invoke( new object(), null );

#endif
	}
}
