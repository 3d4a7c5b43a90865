using UnityEngine;

/// <summary>
/// Drama終了リクエスト.
/// </summary>
[System.Serializable]
public class HpRequestEndDrama
{
    /// <summary>
    /// リクエストId.
    /// </summary>
    public int drama_id;
	
    /// <summary>
    /// スキップの有無.
    /// </summary>
    public bool is_skipped;
}
