/*
 * Plain data pairing a texture with character ids; the list starts empty, never null.
 */
using System.Collections.Generic;
using UnityEngine;

public class OmniLiveAssetKizunaSerif
{
    public Texture pSerifTexture;

    public List<int> pKizunaCharaIds = new List<int>();
}
