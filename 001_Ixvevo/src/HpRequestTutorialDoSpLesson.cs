using UnityEngine;

/// <summary>
/// チュートリアルスペシャルレッスンリクエスト.
/// </summary>
[SerializeField]
public class HpRequestTutorialDoSpLesson
{
	//カードID.
	public ulong userCardId;

	//チュートリアルの状態.
	public int status;
}
