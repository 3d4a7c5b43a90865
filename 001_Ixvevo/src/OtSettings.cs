/*
 * Stores live settings as an asset, with fields that mostly match OtLiveInitParam but name
 * textures by string, and adds intro start time and duration.
 */
using System.Collections.Generic;
using UnityEngine;

public class OtSettings : ScriptableObject
{
	// Variables
	public float intro_startTime = 0;
	public string tex_STAGE = string.Empty;
	public List<Vector2> pos_CHARA = new List<Vector2>();
	public float tall_CHARA = 6.0f;
	public string tex_CYALUME = string.Empty;
	public Color color_CYALUME = Color.white;
	public int partNum_CYALUME = 1;
	public float partDist_CYALUME = 1.0f;
	public Vector2 pos_CYALUME = new Vector2();
	public float tall_CYALUME = 1.0f;
	public float intro_duration = 3.8f;
}
