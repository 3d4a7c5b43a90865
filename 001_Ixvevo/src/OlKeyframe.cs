using UnityEngine;

/// <summary>
/// OlKeyframe.
/// Key frame data;
/// 각각 Key Frame별로 가지고 있는 자료구조.
/// </summary>
[System.Serializable]
public class OlKeyframe
{
	//
	//  필드 정의.
	//
	public int			sFrame;				//	프레임
	/// <summary>
	/// Frames per second used to turn sFrame into time.
	/// </summary>
	public int			sSamplingRate;		//	샘플레이트

	public float		fSecond;

	public string		pCommandText = string.Empty;

	public OlKeyframe()
	{
	}

	public OlKeyframe( int sFrame, int sSamplingRate )
	{
		this.sFrame			= sFrame;
		this.sSamplingRate	= sSamplingRate;
	}


	//
	//	Copy 생성자
	//
	public OlKeyframe CopyThis()
	{
		// A shallow field copy. The string is immutable, so sharing it is harmless.
		return new OlKeyframe()
		{
			sFrame			= this.sFrame
		,	sSamplingRate	= this.sSamplingRate
		,	pCommandText	= this.pCommandText
		,	fSecond			= this.fSecond
		};
	}
}
