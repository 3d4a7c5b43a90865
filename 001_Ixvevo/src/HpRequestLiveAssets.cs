/*
 * Request body for live assets; live, stage and deck IDs each default to 1.
 */
using UnityEngine;

	/// <summary>
	/// ライブアセットリクエスト.
	/// </summary>
public class HpRequestLiveAssets
{
	public uint user_id;
	public int lives_id = 1;
	public int stage_id = 1;
	public ulong deck_id = 1;
}
