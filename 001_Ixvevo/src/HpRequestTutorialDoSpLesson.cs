using UnityEngine;

/// <summary>
/// チュートリアルスペシャルレッスンリクエスト.
/// </summary>
[System.Serializable]
public class HpRequestTutorialDoSpLesson
{
	//カードID.
	public ulong userCardId;

	//チュートリアルの状態.
	public int status;
}
