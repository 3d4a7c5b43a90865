/*
 * Keeps a small list of distinct start colors and picks one of them by a seed value.
 */
using System.Collections.Generic;
using UnityEngine;

public class OmniParticleInitialModule  {
    private static int s_CACHECOLOR_NUM = 16;

    public OmniParticleInitialModule() {
        // empty
    }

    /// <summary>
    /// Replaces the list, discarding any colors already cached.
    /// </summary>
    public void InitCache() {
        cacheStartColor = new List<Color>();
    }

    public void AddStartColor(Color pColor) {
        // The cache holds at most 16 colors; extra colors are dropped without notice, and exact
        // component-wise duplicates are skipped.
        if (cacheStartColor.Count >= s_CACHECOLOR_NUM) {
            return;
        }

        if (!cacheStartColor.Exists(c => (c.r == pColor.r && c.g == pColor.g && c.b == pColor.b && c.a == pColor.a))) {
            cacheStartColor.Add(pColor);
        }
    }

    public Color GetStartColorByRandomSeed(uint uSeed) {
        // The cache needs at least one color, because with zero colors the modulo divides by zero
        // and throws. For example, seed 37 with 16 colors picks index 5.
        uint idx = uSeed % (uint)cacheStartColor.Count;
        return cacheStartColor[(int)idx];
    }

    private List<Color> cacheStartColor = new List<Color>();
}
