/*
 * Reads and writes the system clipboard by calling two static methods of an Android Java class
 * through Unity's Java bridge.
 */
using UnityEngine;

public class HpClipboard
{
	public static AndroidJavaClass pAndroidClass = new AndroidJavaClass("jp.syviria.hpclipboard.HpClipboard");

	public static void SetClipboard(string pText)
	{
		pAndroidClass.CallStatic("SetClipboard", pText);
	}
	
	public static string GetClipboard()
	{
		return pAndroidClass.CallStatic<string>("GetClipboard");
	}
}
