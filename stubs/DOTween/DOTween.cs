// Stand-in for DOTween (Demigiant) core: DOTween, Tween, Tweener, eases and the shortcut/settings extensions the scripts call (not DOTween).
using System;
using System.Collections.Generic;
using StandIns;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum LoopType { Restart, Yoyo, Incremental }

	public enum Ease
	{
		Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
		InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
		InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
		InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash, INTERNAL_Zero, INTERNAL_Custom
	}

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
					float dt = (t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime) * timeScale * t.timeScale;
					t.Update(dt);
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
		public float timeScale = 1f;
		public TweenCallback onPlay, onPause, onRewind, onUpdate, onStepComplete, onComplete, onKill;
		internal TweenCallback onStart;

		internal object id;
		internal object target;
		internal float duration;
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal Ease ease = Ease.OutQuad;
		internal bool autoKill = true;
		internal bool isIndependentUpdate;
		internal bool active = true;
		internal bool isPlaying = true;
		internal bool isBackwards;
		internal bool isComplete;
		internal bool startupDone;
		internal bool playedOnce;
		internal bool delayComplete = true;
		internal float elapsedDelay;
		internal int completedLoops;
		internal float position;
		float fullPosition;

		float LoopDuration { get { return duration > 0f ? duration : 0.0001f; } }
		float FullPosition { get { return fullPosition; } }

		protected abstract void Startup();
		protected abstract void Apply(float easedTime);

		internal void Update(float dt)
		{
			if (!isPlaying) return;
			if (!delayComplete)
			{
				elapsedDelay += dt;
				if (elapsedDelay < delay) return;
				dt = elapsedDelay - delay;
				delayComplete = true;
			}
			if (!playedOnce)
			{
				playedOnce = true;
				if (!startupDone) { Startup(); startupDone = true; }
				if (onStart != null) onStart();
				if (onPlay != null) onPlay();
			}
			Goto(isBackwards ? FullPosition - dt : FullPosition + dt, true);
		}

		/// <summary>Moves to a full position (loops included) and fires the callbacks crossing it causes.</summary>
		internal void Goto(float to, bool fromUpdate)
		{
			if (!startupDone) { Startup(); startupDone = true; }
			float d = LoopDuration;
			float total = loops < 0 ? float.PositiveInfinity : d * loops;
			if (to < 0f) to = 0f;
			if (to > total) to = total;
			int prevLoops = completedLoops;
			bool wasComplete = isComplete;
			bool wasAtStart = FullPosition <= 0f;

			fullPosition = to;
			bool atEnd = loops >= 0 && to >= total;
			completedLoops = atEnd ? loops : (int)(to / d);
			position = atEnd ? d : to - completedLoops * d;

			int loopIndex = atEnd ? loops - 1 : completedLoops;
			float t = Mathf.Clamp01(position / d);
			if (loopType == LoopType.Yoyo && loopIndex % 2 == 1) t = 1f - t;
			Apply(Easing.Evaluate(ease, t));

			isComplete = loops >= 0 && to >= total;
			if (onUpdate != null && fromUpdate) onUpdate();
			if (completedLoops > prevLoops && onStepComplete != null)
			{
				for (int i = prevLoops; i < completedLoops; i++) onStepComplete();
			}
			if (isComplete && !wasComplete)
			{
				isPlaying = false;
				if (onComplete != null) onComplete();
				if (autoKill) Kill();
			}
			else if (to <= 0f && isBackwards && fromUpdate)
			{
				// Reaching the start while playing backwards pauses the tween and counts as a rewind.
				isPlaying = false;
				if (!wasAtStart && onRewind != null) onRewind();
			}
		}

		internal bool Play()
		{
			if (!active) return false;
			if (!isPlaying && (!isBackwards && !isComplete || isBackwards && FullPosition > 0f))
			{
				isPlaying = true;
				if (playedOnce && delayComplete && onPlay != null) onPlay();
				return true;
			}
			return false;
		}

		internal void PlayBackwards()
		{
			if (!active) return;
			if (FullPosition <= 0f)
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
			if (!active || !isPlaying) return;
			isPlaying = false;
			if (onPause != null) onPause();
		}

		internal void Rewind()
		{
			if (!active) return;
			bool wasPlaying = isPlaying;
			isPlaying = false;
			elapsedDelay = 0f;
			delayComplete = delay <= 0f;
			bool wasAtStart = startupDone && FullPosition <= 0f;
			isComplete = false;
			Goto(0f, false);
			if (wasPlaying && onPause != null) onPause();
			if (!wasAtStart && onRewind != null) onRewind();
		}

		internal void Restart()
		{
			if (!active) return;
			bool wasPaused = !isPlaying;
			isBackwards = false;
			Rewind();
			isPlaying = true;
			if (wasPaused && playedOnce && delayComplete && onPlay != null) onPlay();
		}

		internal void Complete()
		{
			if (!active || loops < 0 || isComplete) return;
			isBackwards = false;
			if (!playedOnce) { playedOnce = true; delayComplete = true; }
			Goto(LoopDuration * loops, false);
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
		internal bool isFrom;
		internal bool isRelative;
		internal abstract void SetFrom(bool relative);
	}

	internal sealed class TweenerCore<T> : Tweener
	{
		readonly Func<T> getter;
		readonly Action<T> setter;
		readonly Func<T, T, float, T> lerp;
		readonly Func<T, T, T> add;
		T startValue, endValue;
		readonly T endSetting;

		internal TweenerCore(object target, Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
		{
			this.target = target;
			this.getter = getter;
			this.setter = setter;
			this.endSetting = endValue;
			this.duration = duration;
			this.lerp = lerp;
			this.add = add;
			DOTween.Add(this);
		}

		protected override void Startup()
		{
			if (isFrom) return;
			startValue = getter();
			endValue = isRelative ? add(startValue, endSetting) : endSetting;
		}

		/// <summary>Makes the set value the start and the current value the end, and jumps there at once.</summary>
		internal override void SetFrom(bool relative)
		{
			isFrom = true;
			endValue = getter();
			startValue = relative ? add(endValue, endSetting) : endSetting;
			startupDone = true;
			setter(startValue);
		}

		protected override void Apply(float easedTime)
		{
			setter(lerp(startValue, endValue, easedTime));
		}
	}

	internal static class Easing
	{
		const float BackS = 1.70158f;

		internal static float Evaluate(Ease ease, float t)
		{
			const float PI = (float)Math.PI;
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1f - (float)Math.Cos(t * PI / 2f);
				case Ease.OutSine: return (float)Math.Sin(t * PI / 2f);
				case Ease.InOutSine: return -0.5f * ((float)Math.Cos(PI * t) - 1f);
				case Ease.InQuad: return t * t;
				case Ease.Unset:
				case Ease.OutQuad: return -t * (t - 2f);
				case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
				case Ease.InCubic: return t * t * t;
				case Ease.OutCubic: { float f = t - 1f; return f * f * f + 1f; }
				case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
				case Ease.InQuart: return t * t * t * t;
				case Ease.OutQuart: { float f = t - 1f; return 1f - f * f * f * f; }
				case Ease.InOutQuart: { if (t < 0.5f) return 8f * t * t * t * t; float f = t - 1f; return 1f - 8f * f * f * f * f; }
				case Ease.InQuint: return t * t * t * t * t;
				case Ease.OutQuint: { float f = t - 1f; return f * f * f * f * f + 1f; }
				case Ease.InOutQuint: { if (t < 0.5f) return 16f * t * t * t * t * t; float f = t - 1f; return 1f + 16f * f * f * f * f * f; }
				case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1f));
				case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
				case Ease.InOutExpo:
					if (t <= 0f || t >= 1f) return t;
					return t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1f - 0.5f * (float)Math.Pow(2, -20 * t + 10);
				case Ease.InCirc: return 1f - (float)Math.Sqrt(1f - t * t);
				case Ease.OutCirc: return (float)Math.Sqrt((2f - t) * t);
				case Ease.InOutCirc:
					return t < 0.5f ? 0.5f * (1f - (float)Math.Sqrt(1f - 4f * t * t)) : 0.5f * ((float)Math.Sqrt(-(2f * t - 3f) * (2f * t - 1f)) + 1f);
				case Ease.InBack: return t * t * ((BackS + 1f) * t - BackS);
				case Ease.OutBack: { float f = t - 1f; return f * f * ((BackS + 1f) * f + BackS) + 1f; }
				case Ease.InOutBack:
				{
					float s = BackS * 1.525f;
					float f = t * 2f;
					if (f < 1f) return 0.5f * (f * f * ((s + 1f) * f - s));
					f -= 2f;
					return 0.5f * (f * f * ((s + 1f) * f + s) + 2f);
				}
				case Ease.InElastic: return t <= 0f || t >= 1f ? t : -(float)(Math.Pow(2, 10 * (t - 1f)) * Math.Sin((t - 1.075f) * (2 * PI) / 0.3f));
				case Ease.OutElastic: return t <= 0f || t >= 1f ? t : (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075f) * (2 * PI) / 0.3f)) + 1f;
				case Ease.InOutElastic:
					if (t <= 0f || t >= 1f) return t;
					return t < 0.5f
						? -0.5f * (float)(Math.Pow(2, 20 * t - 10) * Math.Sin((20 * t - 11.125f) * (2 * PI) / 4.5f))
						: (float)(Math.Pow(2, -20 * t + 10) * Math.Sin((20 * t - 11.125f) * (2 * PI) / 4.5f)) * 0.5f + 1f;
				case Ease.InBounce: return 1f - OutBounce(1f - t);
				case Ease.OutBounce: return OutBounce(t);
				case Ease.InOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) * 0.5f : OutBounce(2f * t - 1f) * 0.5f + 0.5f;
				case Ease.INTERNAL_Zero: return 1f;
				default: return t;
			}
		}

		static float OutBounce(float t)
		{
			if (t < 1f / 2.75f) return 7.5625f * t * t;
			if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			t.delayComplete = delay <= 0f;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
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
			return new TweenerCore<float>(target, get, set, end, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
		}

		internal static Tweener Vector3Tween(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
		{
			return new TweenerCore<Vector3>(target, get, set, end, duration,
				(a, b, t) => new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t),
				(a, b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z));
		}

		internal static Tweener ColorTween(object target, Func<Color> get, Action<Color> set, Color end, float duration)
		{
			return new TweenerCore<Color>(target, get, set, end, duration,
				(a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t),
				(a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a));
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
