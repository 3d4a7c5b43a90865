/*
 * Plain data for one character, with no behavior; the string, both floats and both lists start at
 * usable defaults instead of null or zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class OmniLiveAssetOut_Chara
{
    public GameObject pCharaPrefab;

    public int sCharaId;

    public string pSkelType = string.Empty;

    /// <summary>
    /// Defaults to 1 rather than 0, so an unset value leaves multiplication unchanged.
    /// </summary>
    public float fSkelSize = 1f;

    public float fHeightScale = 1f;

    public List<OlPerformanceCut> pPerformOutro = new List<OlPerformanceCut>();

    public List<OlPerformanceCut> pPerformSkill = new List<OlPerformanceCut>();
}
