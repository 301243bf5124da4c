// Replacement for DOTween: a small working tweener written from the scripts' calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public abstract class Tween
	{
		internal object id;
		internal float delay, duration, elapsed;
		internal bool unscaled, started, done;
		internal TweenCallback onComplete;

		public Tween SetDelay(float delay) { this.delay = delay; return this; }
		public Tween SetId(object id) { this.id = id; return this; }
		public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }

		internal abstract void Begin();
		internal abstract void Apply(float t);
		internal abstract void Finish();

		// Returns true when the tween has finished this step.
		internal bool Step(float dt)
		{
			elapsed += dt;
			if (!started)
			{
				if (elapsed < delay) return false;
				started = true;
				Begin();
			}
			float t = elapsed - delay;
			if (duration <= 0f || t >= duration)
			{
				done = true;
				Finish();
				onComplete?.Invoke();
				return true;
			}
			Apply(t / duration);
			return false;
		}
	}

	sealed class ValueTween<T> : Tween
	{
		readonly Func<T> getter;
		readonly Action<T> setter;
		readonly Func<T, T, float, T> lerp;
		readonly T end;
		T start;

		internal ValueTween(Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp)
		{
			this.getter = getter; this.setter = setter; this.end = end; this.duration = duration; this.lerp = lerp;
		}

		internal override void Begin() => start = getter();
		/// <summary>
		/// Progress reaches the lerp unchanged, so the motion is linear, while DOTween eases tweens
		/// with OutQuad by default; halfway through, this stub gives half the change where DOTween
		/// gives three quarters.
		/// </summary>
		internal override void Apply(float t) => setter(lerp(start, end, t));
		internal override void Finish() => setter(end);
	}

	public static class DOTween
	{
		static List<Tween> tweens = new List<Tween>();

		public static bool defaultTimeScaleIndependent;

		public static Tween To(Func<Color> getter, Action<Color> setter, Color endValue, float duration)
			=> Add(new ValueTween<Color>(getter, setter, endValue, duration, Color.Lerp));

		public static Tween To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
			=> Add(new ValueTween<Vector3>(getter, setter, endValue, duration, Vector3.Lerp));

		static Tween Add(Tween t)
		{
			t.unscaled = defaultTimeScaleIndependent;
			tweens.Add(t);
			return t;
		}

		public static bool IsTweening(object id)
		{
			foreach (var t in tweens)
				if (!t.done && Equals(t.id, id)) return true;
			return false;
		}

		public static int Kill(object id)
		{
			int n = 0;
			foreach (var t in tweens)
				if (!t.done && Equals(t.id, id)) { t.done = true; n++; }
			tweens.RemoveAll(t => t.done);
			return n;
		}

		internal static void Update(float deltaTime, float unscaledDeltaTime)
		{
			var snapshot = tweens.ToArray();
			try
			{
				foreach (var t in snapshot)
					if (!t.done) t.Step(t.unscaled ? unscaledDeltaTime : deltaTime);
			}
			finally
			{
				tweens.RemoveAll(t => t.done);
			}
		}

		internal static void Clear()
		{
			foreach (var t in tweens) t.done = true;
			tweens = new List<Tween>();
			defaultTimeScaleIndependent = false;
		}
	}
}
