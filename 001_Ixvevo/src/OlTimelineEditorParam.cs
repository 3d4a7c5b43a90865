/*
 * Holds one editor timeline time in a static field shared by all callers.
 */
using UnityEngine;

public class OlTimelineEditorParam
{
	static float s_fEditorTime = 0;

	//	에디터 시간 설정.
	public static void SetTime( float fNewTime )
	{
		s_fEditorTime = fNewTime;
	}

	public static float GetTime()
	{
		return s_fEditorTime;
	}
}
