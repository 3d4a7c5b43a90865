// Replacement for the DOTween plugin: the DO... shortcuts the game calls on Transform (move, scale,
// rotate, jump, punch, shake) and DOKill. Plain replacement, not the plugin's code.
using System;
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, false);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
		{
			return new Tweener(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, false);
		}

		// Moves to endValue while making numJumps arcs of height jumpPower on the local Y axis.
		public static Tweener DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
		{
			Tweener t = new Tweener(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, false);
			if (numJumps > 0)
				t.offset = p =>
				{
					float f = p * numJumps - MathF.Floor(p * numJumps);
					return new Vector3(0, jumpPower * 4 * f * (1 - f), 0);
				};
			return t;
		}

		public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
		{
			return Punch(target, () => target.localPosition, v => target.localPosition = v, punch, duration, vibrato, elasticity);
		}

		public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
		{
			return Punch(target, () => target.localEulerAngles, v => target.localEulerAngles = v, punch, duration, vibrato, elasticity);
		}

		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
		{
			return Punch(target, () => target.localScale, v => target.localScale = v, punch, duration, vibrato, elasticity);
		}

		public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato, float randomness, bool snapping)
		{
			Action<Vector3> set = snapping
				? v => target.localPosition = new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z))
				: v => target.localPosition = v;
			return Shake(target, () => target.localPosition, set, duration, strength, vibrato, randomness);
		}

		public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato, float randomness)
		{
			return Shake(target, () => target.localEulerAngles, v => target.localEulerAngles = v, duration, strength, vibrato, randomness);
		}

		public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato, float randomness)
		{
			return Shake(target, () => target.localScale, v => target.localScale = v, duration, strength, vibrato, randomness);
		}

		// Kills the target's tweens; with complete set each first jumps to its end state.
		public static int DOKill(this Component target, bool complete)
		{
			return DOTween.Kill(target, complete);
		}

		// Swings vibrato half-waves around the start with a linear fade-out; the swings to the
		// opposite side are scaled by elasticity (0..1). Ends where it started.
		static Tweener Punch(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 punch, float duration, int vibrato, float elasticity)
		{
			float e = Math.Clamp(elasticity, 0, 1);
			int n = Math.Max(1, vibrato);
			Tweener t = new Tweener(target, get, set, Vector3.zero, duration, true);
			t.offset = p =>
			{
				float s = MathF.Sin(MathF.PI * n * p);
				return punch * ((s < 0 ? s * e : s) * (1 - Math.Clamp(p, 0, 1)));
			};
			return t;
		}

		// Visits vibrato-per-second random offsets of fading size, each roughly opposite the last
		// (deviating by up to randomness degrees), and ends where it started.
		static Tweener Shake(Transform target, Func<Vector3> get, Action<Vector3> set, float duration, Vector3 strength, int vibrato, float randomness)
		{
			Tweener t = new Tweener(target, get, set, Vector3.zero, duration, true);
			int n = Math.Max(2, (int)MathF.Round(vibrato * duration));
			Vector3[] pts = new Vector3[n + 1];
			t.prepare = () =>
			{
				float spread = Math.Clamp(randomness, 0, 180);
				float angle = (float)DOTween.random.NextDouble() * 360;
				for (int i = 1; i < n; i++)
				{
					angle += 180 + ((float)DOTween.random.NextDouble() * 2 - 1) * spread;
					float a = angle * MathF.PI / 180, fade = 1 - (float)i / n;
					float z = (float)DOTween.random.NextDouble() * 2 - 1;
					pts[i] = new Vector3(strength.x * MathF.Cos(a) * fade, strength.y * MathF.Sin(a) * fade, strength.z * z * fade);
				}
			};
			t.offset = p =>
			{
				float x = Math.Clamp(p, 0, 1) * n;
				int i = Math.Min((int)x, n - 1);
				return pts[i] + (pts[i + 1] - pts[i]) * (x - i);
			};
			return t;
		}
	}
}
