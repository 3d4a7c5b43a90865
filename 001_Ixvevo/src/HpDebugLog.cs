using System.Diagnostics;

namespace Util
{
	/// <summary>
	/// 書式付きログ. Printed only in debug builds while HpDef.isDebug is on, like HpDebug.Log.
	/// </summary>
	public class HpDebugLog
	{
		[Conditional("DEBUG")]
		public static void LogFormat(string pFormat, params object[] pArgs)
		{
			if (HpDef.isDebug)
			{
				UnityEngine.Debug.LogFormat(pFormat, pArgs);
			}
		}
	}
}
