// Replacement for the DOTween plugin: the ease, loop and rotate-mode settings the game names, with the
// easing curves computed. Plain replacement, not the plugin's code.
using System;

namespace DG.Tweening
{
	/// <summary>
	/// Unlike DOTween's Ease, which starts with Unset and also has the Flash eases, this enum holds
	/// only these members, so each integer value here is one lower than the plugin's.
	/// </summary>
	public enum Ease
	{
		Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
		InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
		InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
		InBounce, OutBounce, InOutBounce
	}

	public enum LoopType { Restart, Yoyo, Incremental }

	// Euler angles are interpolated as given, so values past 360 make extra turns.
	public enum RotateMode { FastBeyond360 }

	internal static class EaseCurve
	{
		const float Back = 1.70158f;

		// Maps the normalized time t (0..1) of one loop cycle to the eased progress.
		public static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1 - MathF.Cos(t * MathF.PI / 2);
				case Ease.OutSine: return MathF.Sin(t * MathF.PI / 2);
				case Ease.InOutSine: return (1 - MathF.Cos(t * MathF.PI)) / 2;
				case Ease.InQuad: case Ease.InCubic: case Ease.InQuart: case Ease.InQuint:
					return MathF.Pow(t, Power(ease));
				case Ease.OutQuad: case Ease.OutCubic: case Ease.OutQuart: case Ease.OutQuint:
					return 1 - MathF.Pow(1 - t, Power(ease));
				case Ease.InOutQuad: case Ease.InOutCubic: case Ease.InOutQuart: case Ease.InOutQuint:
				{
					int n = Power(ease);
					return t < 0.5f ? MathF.Pow(2, n - 1) * MathF.Pow(t, n) : 1 - MathF.Pow(2 - 2 * t, n) / 2;
				}
				case Ease.InExpo: return t <= 0 ? 0 : MathF.Pow(2, 10 * t - 10);
				case Ease.OutExpo: return t >= 1 ? 1 : 1 - MathF.Pow(2, -10 * t);
				case Ease.InOutExpo:
					if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
					return t < 0.5f ? MathF.Pow(2, 20 * t - 10) / 2 : (2 - MathF.Pow(2, 10 - 20 * t)) / 2;
				case Ease.InCirc: return 1 - MathF.Sqrt(MathF.Max(0, 1 - t * t));
				case Ease.OutCirc: return MathF.Sqrt(MathF.Max(0, 1 - (t - 1) * (t - 1)));
				case Ease.InOutCirc:
					return t < 0.5f ? (1 - MathF.Sqrt(MathF.Max(0, 1 - 4 * t * t))) / 2
						: (1 + MathF.Sqrt(MathF.Max(0, 1 - (2 - 2 * t) * (2 - 2 * t)))) / 2;
				case Ease.InBack: return t * t * ((Back + 1) * t - Back);
				case Ease.OutBack: { float u = t - 1; return 1 + u * u * ((Back + 1) * u + Back); }
				case Ease.InOutBack:
				{
					const float b = Back * 1.525f;
					float u = 2 * t;
					if (u < 1) return u * u * ((b + 1) * u - b) / 2;
					u -= 2;
					return (u * u * ((b + 1) * u + b) + 2) / 2;
				}
				case Ease.InElastic:
					if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
					return -MathF.Pow(2, 10 * t - 10) * MathF.Sin((10 * t - 10.75f) * 2 * MathF.PI / 3);
				case Ease.OutElastic:
					if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
					return MathF.Pow(2, -10 * t) * MathF.Sin((10 * t - 0.75f) * 2 * MathF.PI / 3) + 1;
				case Ease.InOutElastic:
				{
					if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
					float s = MathF.Sin((20 * t - 11.125f) * 2 * MathF.PI / 4.5f);
					return t < 0.5f ? -MathF.Pow(2, 20 * t - 10) * s / 2 : MathF.Pow(2, 10 - 20 * t) * s / 2 + 1;
				}
				case Ease.InBounce: return 1 - Bounce(1 - t);
				case Ease.OutBounce: return Bounce(t);
				case Ease.InOutBounce: return t < 0.5f ? (1 - Bounce(1 - 2 * t)) / 2 : (1 + Bounce(2 * t - 1)) / 2;
				default: return t;
			}
		}

		static int Power(Ease ease)
		{
			switch (ease)
			{
				case Ease.InQuad: case Ease.OutQuad: case Ease.InOutQuad: return 2;
				case Ease.InCubic: case Ease.OutCubic: case Ease.InOutCubic: return 3;
				case Ease.InQuart: case Ease.OutQuart: case Ease.InOutQuart: return 4;
				default: return 5;
			}
		}

		// A ball dropped from height 1 bouncing three times with falling heights, ending at rest at 1.
		static float Bounce(float t)
		{
			const float k = 7.5625f, d = 2.75f;
			if (t < 1 / d) return k * t * t;
			if (t < 2 / d) { t -= 1.5f / d; return k * t * t + 0.75f; }
			if (t < 2.5f / d) { t -= 2.25f / d; return k * t * t + 0.9375f; }
			t -= 2.625f / d;
			return k * t * t + 0.984375f;
		}
	}
}
