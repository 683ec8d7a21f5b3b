// Stand-in for DOTween (Demigiant) core: DOTween, Tween, Tweener, eases and the shortcut/settings extensions the scripts call (not DOTween).
using System;
using System.Collections.Generic;
using StandIns;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>The game sets no ease (Unset), which DOTween plays as its default, OutQuad: the one curve here.</summary>
	public enum Ease { Unset }

	public static class DOTween
	{
		/// <summary>Global time scale of every tween.</summary>
		public static float timeScale = 1f;

		static readonly List<Tween> tweens = new List<Tween>();
		static bool updating;

		static DOTween()
		{
			// A reset engine starts a new run: the old run's tweens and time scale go.
			FrameQueue.EngineReset += () =>
			{
				tweens.Clear();
				timeScale = 1f;
			};
		}

		internal static void Add(Tween t)
		{
			FrameQueue.CheckReset();
			tweens.Add(t);
			// Subscribed again on every new tween, so an engine reset that cleared the hook is healed.
			FrameQueue.Hook(Update);
		}

		internal static void Remove(Tween t)
		{
			tweens.Remove(t);
		}

		internal static List<Tween> WithTarget(object target, object id = null)
		{
			List<Tween> list = new List<Tween>();
			foreach (Tween t in tweens)
			{
				if (t.active && ReferenceEquals(t.target, target) && (id == null || Equals(t.id, id)))
					list.Add(t);
			}
			return list;
		}

		static void Update()
		{
			FrameQueue.CheckReset();
			if (updating) return;
			updating = true;
			try
			{
				foreach (Tween t in tweens.ToArray())
				{
					if (!t.active) continue;
					// A tween whose Unity target was destroyed is killed, as DOTween's safe mode does.
					if (t.target is UnityEngine.Object o && o == null)
					{
						t.Kill();
						continue;
					}
					t.Update(Time.deltaTime * timeScale);
				}
			}
			finally
			{
				updating = false;
			}
		}
	}

	public abstract class Tween
	{
		internal Action onComplete, onKill;

		internal object id;
		internal object target;
		internal float duration;
		internal bool active = true;
		internal bool isPlaying = true;
		internal bool autoKill = true;
		internal bool isBackwards;
		internal bool isComplete;
		internal bool startupDone;
		internal float position;

		float Duration { get { return duration > 0f ? duration : 0.0001f; } }

		protected abstract void Startup();
		protected abstract void Apply(float easedTime);

		internal void Update(float dt)
		{
			if (!isPlaying) return;
			Goto(isBackwards ? position - dt : position + dt, true);
		}

		/// <summary>Moves to a position on the OutQuad curve; reaching the end completes the tween and kills it if autoKill.</summary>
		internal void Goto(float to, bool fromUpdate)
		{
			if (!startupDone) { Startup(); startupDone = true; }
			float d = Duration;
			if (to < 0f) to = 0f;
			if (to > d) to = d;
			bool wasComplete = isComplete;
			position = to;
			float t = Mathf.Clamp01(position / d);
			Apply(-t * (t - 2f));

			isComplete = to >= d;
			if (isComplete && !wasComplete)
			{
				isPlaying = false;
				if (onComplete != null) onComplete();
				if (autoKill) Kill();
			}
			else if (to <= 0f && isBackwards && fromUpdate)
			{
				// Reaching the start while playing backwards pauses the tween.
				isPlaying = false;
			}
		}

		internal bool Play()
		{
			if (!active) return false;
			if (!isPlaying && (!isBackwards && !isComplete || isBackwards && position > 0f))
			{
				isPlaying = true;
				return true;
			}
			return false;
		}

		internal void PlayBackwards()
		{
			if (!active) return;
			if (position <= 0f)
			{
				isBackwards = true;
				isPlaying = false;
				return;
			}
			isBackwards = true;
			isComplete = false;
			Play();
		}

		internal void Pause()
		{
			if (active) isPlaying = false;
		}

		internal void Rewind()
		{
			if (!active) return;
			isPlaying = false;
			isComplete = false;
			Goto(0f, false);
		}

		internal void Restart()
		{
			if (!active) return;
			isBackwards = false;
			Rewind();
			isPlaying = true;
		}

		internal void Complete()
		{
			if (!active || isComplete) return;
			isBackwards = false;
			Goto(Duration, false);
			isPlaying = false;
		}

		internal void Kill()
		{
			if (!active) return;
			active = false;
			isPlaying = false;
			DOTween.Remove(this);
			if (onKill != null) onKill();
		}

		internal bool IsPlaying() { return active && isPlaying; }
		internal bool IsComplete() { return active && isComplete; }
	}

	public abstract class Tweener : Tween
	{
	}

	internal sealed class TweenerCore<T> : Tweener
	{
		readonly Func<T> getter;
		readonly Action<T> setter;
		readonly Func<T, T, float, T> lerp;
		T startValue;
		readonly T endValue;

		internal TweenerCore(object target, Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
		{
			this.target = target;
			this.getter = getter;
			this.setter = setter;
			this.endValue = endValue;
			this.duration = duration;
			this.lerp = lerp;
			DOTween.Add(this);
		}

		protected override void Startup()
		{
			startValue = getter();
		}

		protected override void Apply(float easedTime)
		{
			setter(lerp(startValue, endValue, easedTime));
		}
	}

	public static class TweenSettingsExtensions
	{
		/// <summary>
		/// The ease is ignored and every tween plays OutQuad, while DOTween applies the given ease.
		/// </summary>
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			return t;
		}
	}

	public static class TweenExtensions
	{
		public static T Play<T>(this T t) where T : Tween
		{
			t.Play();
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		static float Snap(float v, bool snapping) { return snapping ? Mathf.Round(v) : v; }

		internal static Tweener FloatTween(object target, Func<float> get, Action<float> set, float end, float duration)
		{
			return new TweenerCore<float>(target, get, set, end, duration, (a, b, t) => a + (b - a) * t);
		}

		internal static Tweener Vector3Tween(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
		{
			return new TweenerCore<Vector3>(target, get, set, end, duration,
				(a, b, t) => new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t));
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Vector3Tween(target, () => target.localPosition,
				v => target.localPosition = new Vector3(Snap(v.x, snapping), Snap(v.y, snapping), Snap(v.z, snapping)), endValue, duration);
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return FloatTween(target, () => target.localPosition.x, v =>
			{
				Vector3 p = target.localPosition;
				p.x = Snap(v, snapping);
				target.localPosition = p;
			}, endValue, duration);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return FloatTween(target, () => target.localPosition.y, v =>
			{
				Vector3 p = target.localPosition;
				p.y = Snap(v, snapping);
				target.localPosition = p;
			}, endValue, duration);
		}

		/// <summary>Plays every tween whose target is this component; returns how many started.</summary>
		public static int DOPlay(this Component target)
		{
			int n = 0;
			foreach (Tween t in DOTween.WithTarget(target))
			{
				if (t.Play()) n++;
			}
			return n;
		}
	}
}
