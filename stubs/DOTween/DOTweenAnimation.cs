// Stand-in for DOTween Pro's DOTweenAnimation component (not DOTween): one tween set up in the scene, created in Awake, played/rewound by the scripts.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening.Core
{
	public enum DOTweenAnimationType { None, Move, LocalMove, Rotate, LocalRotate, Scale, Color, Fade }
}

namespace DG.Tweening
{
	public class DOTweenAnimation : MonoBehaviour
	{
		public DOTweenAnimationType animationType;
		/// <summary>What is tweened; null means this GameObject's Transform, CanvasGroup or Graphic.</summary>
		public Component target;
		public float delay;
		public float duration = 1f;
		public Ease easeType = Ease.OutQuad;
		public int loops = 1;
		public LoopType loopType = LoopType.Restart;
		public string id = "";
		public bool isRelative;
		public bool isFrom;
		public bool isIndependentUpdate;
		public bool autoKill = true;
		public bool autoPlay = true;
		public bool isActive = true;
		public float endValueFloat;
		public Vector3 endValueV3;
		public Color endValueColor = new Color(1f, 1f, 1f, 1f);

		public UnityEvent onStart = new UnityEvent();
		public UnityEvent onPlay = new UnityEvent();
		public UnityEvent onUpdate = new UnityEvent();
		public UnityEvent onStepComplete = new UnityEvent();
		public UnityEvent onComplete = new UnityEvent();
		public UnityEvent onRewind = new UnityEvent();

		[NonSerialized]
		public Tween tween;

		int _playCount = -1;

		void Awake()
		{
			if (!isActive) return;
			CreateTween();
		}

		void OnDestroy()
		{
			if (tween != null) tween.Kill();
			tween = null;
		}

		void CreateTween()
		{
			Tweener t = MakeTweener();
			if (t == null) return;
			t.isRelative = isRelative;
			if (isFrom) t.SetFrom(isRelative);
			t.target = gameObject;
			t.SetDelay(delay);
			t.loops = loops;
			t.loopType = loopType;
			t.autoKill = autoKill;
			t.ease = easeType;
			if (!string.IsNullOrEmpty(id)) t.id = id;
			t.isIndependentUpdate = isIndependentUpdate;
			t.onStart = () => onStart.Invoke();
			t.onPlay = () => onPlay.Invoke();
			t.onUpdate = () => onUpdate.Invoke();
			t.onStepComplete = () => onStepComplete.Invoke();
			t.onComplete = () => onComplete.Invoke();
			t.onRewind = () => onRewind.Invoke();
			t.onKill = () => { if (tween == t) tween = null; };
			tween = t;
			if (autoPlay) t.Play();
			else t.isPlaying = false;
		}

		Tweener MakeTweener()
		{
			Transform tr = target as Transform ?? transform;
			switch (animationType)
			{
				case DOTweenAnimationType.None:
					float none = 0f;
					return ShortcutExtensions.FloatTween(tr, () => none, v => none = v, 1f, duration);
				case DOTweenAnimationType.Move:
					RectTransform rt = tr as RectTransform;
					if (rt != null)
						return ShortcutExtensions.Vector3Tween(rt, () => rt.anchoredPosition3D, v => rt.anchoredPosition3D = v, endValueV3, duration);
					return ShortcutExtensions.Vector3Tween(tr, () => tr.position, v => tr.position = v, endValueV3, duration);
				case DOTweenAnimationType.LocalMove:
					return ShortcutExtensions.Vector3Tween(tr, () => tr.localPosition, v => tr.localPosition = v, endValueV3, duration);
				case DOTweenAnimationType.Rotate:
					return ShortcutExtensions.Vector3Tween(tr, () => tr.eulerAngles, v => tr.eulerAngles = v, endValueV3, duration);
				case DOTweenAnimationType.LocalRotate:
					return ShortcutExtensions.Vector3Tween(tr, () => tr.localEulerAngles, v => tr.localEulerAngles = v, endValueV3, duration);
				case DOTweenAnimationType.Scale:
					return ShortcutExtensions.Vector3Tween(tr, () => tr.localScale, v => tr.localScale = v, endValueV3, duration);
				case DOTweenAnimationType.Color:
				{
					UnityEngine.UI.Graphic g = target as UnityEngine.UI.Graphic ?? GetComponent<UnityEngine.UI.Graphic>();
					if (g == null) return null;
					return ShortcutExtensions.ColorTween(g, () => g.color, v => g.color = v, endValueColor, duration);
				}
				case DOTweenAnimationType.Fade:
				{
					CanvasGroup cg = target as CanvasGroup ?? GetComponent<CanvasGroup>();
					if (cg != null)
						return ShortcutExtensions.FloatTween(cg, () => cg.alpha, v => cg.alpha = v, endValueFloat, duration);
					UnityEngine.UI.Graphic g = target as UnityEngine.UI.Graphic ?? GetComponent<UnityEngine.UI.Graphic>();
					if (g == null) return null;
					return ShortcutExtensions.FloatTween(g, () => g.color.a, v => { Color c = g.color; c.a = v; g.color = c; }, endValueFloat, duration);
				}
			}
			return null;
		}

		List<Tween> Tweens()
		{
			return DOTween.WithTarget(gameObject);
		}

		public void DOPlay()
		{
			foreach (Tween t in Tweens()) t.Play();
		}

		public void DOPlayBackwards()
		{
			foreach (Tween t in Tweens()) t.PlayBackwards();
		}

		public void DOPause()
		{
			foreach (Tween t in Tweens()) t.Pause();
		}

		/// <summary>Rewinds every animation on this GameObject, last component first.</summary>
		public void DORewind()
		{
			_playCount = -1;
			DOTweenAnimation[] anims = GetComponents<DOTweenAnimation>();
			for (int i = anims.Length - 1; i > -1; --i)
			{
				if (anims[i].tween != null) anims[i].tween.Rewind();
			}
		}

		public void DORestart(bool fromHere = false)
		{
			_playCount = -1;
			if (tween == null) return;
			foreach (Tween t in Tweens()) t.Restart();
		}

		public void DOComplete()
		{
			foreach (Tween t in Tweens()) t.Complete();
		}

		public void DOPlayById(string id)
		{
			foreach (Tween t in DOTween.WithTarget(gameObject, id)) t.Play();
		}

		/// <summary>Plays the next animation component of this GameObject that is neither playing nor complete.</summary>
		public void DOPlayNext()
		{
			DOTweenAnimation[] anims = GetComponents<DOTweenAnimation>();
			while (_playCount < anims.Length - 1)
			{
				_playCount++;
				DOTweenAnimation anim = anims[_playCount];
				if (anim != null && anim.tween != null && !anim.tween.IsPlaying() && !anim.tween.IsComplete())
				{
					anim.tween.Play();
					break;
				}
			}
		}
	}
}
