// Replacement for the DOTween plugin: tweens that run on the engine stand-in's frame loop (their timing,
// loops, ease, From, complete and kill). Plain replacement, not the plugin's code.
using System;
using UnityEngine;

namespace DG.Tweening
{
	public abstract class Tween
	{
		internal object target;
		internal float duration;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal Ease ease = Ease.OutQuad;
		internal float position;
		internal bool started, killed;

		// Reads the start state; runs once, on the first update or on completion, whichever is first.
		internal abstract void Begin();
		// Sets the target to the eased progress t of loop cycle `loop`.
		internal abstract void Apply(float t, int loop);

		internal void Update(float dt)
		{
			if (killed) return;
			if (!started) { started = true; Begin(); }
			position += dt;
			if (duration <= 0 || loops >= 0 && position >= duration * loops) { Complete(); return; }
			int loop = (int)(position / duration);
			Evaluate(loop, position / duration - loop);
		}

		// Jumps to the end of the last loop (of the running loop when looping forever) and kills.
		internal void Complete()
		{
			if (killed) return;
			if (!started) { started = true; Begin(); }
			int last = loops >= 0 ? loops - 1 : duration <= 0 ? 0 : (int)(position / duration);
			Evaluate(Math.Max(0, last), 1);
			killed = true;
		}

		void Evaluate(int loop, float p)
		{
			if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1 - p;
			Apply(EaseCurve.Evaluate(ease, p), loopType == LoopType.Incremental ? loop : 0);
		}
	}

	// A tween of one Vector3 value read and written through a getter and setter. The value at eased
	// progress t is start + (end - start) * t plus an optional offset curve (punch, shake, jump arc).
	public class Tweener : Tween
	{
		readonly Func<Vector3> get;
		readonly Action<Vector3> set;
		Vector3 start, end;
		bool hasStart, endIsStart;
		internal Func<float, Vector3> offset;
		internal Action prepare;

		internal Tweener(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, bool endIsStart)
		{
			this.target = target;
			this.get = get;
			this.set = set;
			this.end = end;
			this.duration = duration;
			this.endIsStart = endIsStart;
			DOTween.Add(this);
		}

		// Turns the tween round: the target snaps to the given value now and tweens back to where it was.
		public Tweener From()
		{
			if (killed || started) return this;
			start = end;
			end = get();
			hasStart = true;
			set(start);
			return this;
		}

		internal override void Begin()
		{
			if (!hasStart) { start = get(); hasStart = true; }
			if (endIsStart) end = start;
			prepare?.Invoke();
		}

		internal override void Apply(float t, int loop)
		{
			Vector3 d = end - start;
			Vector3 v = start + d * (loop + t);
			if (offset != null) v = v + offset(t);
			set(v);
		}
	}

	public static class TweenSettingsExtensions
	{
		// loops: -1 repeats forever; 0 counts as 1.
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			if (!t.killed && !t.started)
			{
				t.loops = loops < 0 ? -1 : Math.Max(1, loops);
				t.loopType = loopType;
			}
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			if (!t.killed) t.ease = ease;
			return t;
		}
	}
}
