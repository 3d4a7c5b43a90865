// Stand-in for the Unity engine: Gradient with its colour and alpha keys. Plain replacement, not Unity's code.
using System;

namespace UnityEngine
{
    public enum GradientMode
    {
        Blend = 0,
        Fixed = 1,
    }

    public partial struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public partial struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public partial class Gradient
    {
        GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientMode mode { get; set; } = GradientMode.Blend;

        public GradientColorKey[] colorKeys
        {
            get => (GradientColorKey[])m_ColorKeys.Clone();
            set { m_ColorKeys = (GradientColorKey[])value.Clone(); Array.Sort(m_ColorKeys, (a, b) => a.time.CompareTo(b.time)); }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get => (GradientAlphaKey[])m_AlphaKeys.Clone();
            set { m_AlphaKeys = (GradientAlphaKey[])value.Clone(); Array.Sort(m_AlphaKeys, (a, b) => a.time.CompareTo(b.time)); }
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        public Color Evaluate(float time)
        {
            var c = Sample(m_ColorKeys.Length, i => m_ColorKeys[i].time, i => m_ColorKeys[i].color, time);
            var a = Sample(m_AlphaKeys.Length, i => m_AlphaKeys[i].time, i => new Color(m_AlphaKeys[i].alpha, 0f, 0f), time);
            return new Color(c.r, c.g, c.b, a.r);
        }

        Color Sample(int n, Func<int, float> timeOf, Func<int, Color> valueOf, float t)
        {
            if (n == 0) return Color.white;
            t = Mathf.Clamp01(t);
            if (t <= timeOf(0)) return valueOf(0);
            for (int i = 1; i < n; i++)
            {
                float t1 = timeOf(i);
                if (t > t1) continue;
                if (mode == GradientMode.Fixed) return valueOf(i);
                float t0 = timeOf(i - 1);
                return Color.Lerp(valueOf(i - 1), valueOf(i), t1 > t0 ? (t - t0) / (t1 - t0) : 1f);
            }
            return valueOf(n - 1);
        }
    }
}
