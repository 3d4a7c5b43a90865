/*
 * Gathers everything StartLive needs: textures, positions, sizes, the cyalume layout and
 * per-character performance data.
 */
using UnityEngine;
using System.Collections.Generic;

public class OtLiveInitParam {
	public Texture2D tex_STAGE;
	public Texture2D tex_CYALUME;
	/// <summary>
	/// tex_CHARA and pos_CHARA are read by the same index; the param lists are indexed by the
	/// created controller instead.
	/// </summary>
	public List<Texture2D> tex_CHARA = new List<Texture2D>();
	public List<Vector2>   pos_CHARA = new List<Vector2>();
	public float tall_CHARA = 6.0f;

	public Color color_CYALUME = Color.white;
	public int partNum_CYALUME = 1;
	public float partDist_CYALUME = 1.0f;
	public Vector2 pos_CYALUME = new Vector2();
	public float tall_CYALUME = 1.0f;

	public List<OtCharaActionParam[]> param_PERFORMANCE = new List<OtCharaActionParam[]>();
	public List<OtCharaActionParam[]> param_OUTRO = new List<OtCharaActionParam[]>();
	public List<OtCharaActionParam[]> param_KIZUNA = new List<OtCharaActionParam[]>();

	/// <summary>
	/// These two ids are handed unchanged to the kizuna manager.
	/// </summary>
	public int Kizuna_CharaListId_1 = -1;
	public int Kizuna_CharaListId_2 = -1;
}
