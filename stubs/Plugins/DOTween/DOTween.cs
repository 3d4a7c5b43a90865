// Replacement for the DOTween plugin: the list of live tweens, advanced every frame by a hidden
// MonoBehaviour on the engine stand-in's frame loop. Plain replacement, not the plugin's code.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		internal static readonly List<Tween> tweens = new List<Tween>();
		internal static readonly System.Random random = new System.Random(1);
		internal static DOTweenComponent runner;

		// True while a tween that has not completed or been killed works on the given target.
		public static bool IsTweening(object targetOrId)
		{
			foreach (Tween t in tweens)
				if (!t.killed && Equals(t.target, targetOrId)) return true;
			return false;
		}

		internal static void Add(Tween t)
		{
			if (runner == null)
			{
				GameObject go = new GameObject("[DOTween]");
				runner = go.AddComponent<DOTweenComponent>();
				Object.DontDestroyOnLoad(go);
			}
			tweens.Add(t);
		}

		// Kills every tween on the target, first moving each to its end state when `complete` is set.
		internal static int Kill(object target, bool complete)
		{
			int n = 0;
			foreach (Tween t in tweens.ToArray())
			{
				if (t.killed || !Equals(t.target, target)) continue;
				if (complete) t.Complete();
				t.killed = true;
				n++;
			}
			tweens.RemoveAll(t => t.killed);
			return n;
		}

		internal static void Step(float dt)
		{
			foreach (Tween t in tweens.ToArray())
			{
				if (t.target is Object o && o == null) t.killed = true;
				else t.Update(dt);
			}
			tweens.RemoveAll(t => t.killed);
		}
	}

	internal sealed class DOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			if (DOTween.runner == this) DOTween.Step(Time.deltaTime);
		}

		// The runner goes only when the whole world is torn down; its tweens go with it.
		void OnDestroy()
		{
			if (ReferenceEquals(DOTween.runner, this)) DOTween.tweens.Clear();
		}
	}
}
