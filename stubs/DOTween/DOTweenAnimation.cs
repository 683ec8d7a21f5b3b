// Stand-in for DOTween Pro's DOTweenAnimation component (not DOTween): one tween set up in the scene, created in Awake, played/rewound by the scripts.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
	public class DOTweenAnimation : MonoBehaviour
	{
		public float duration = 1f;
		public string id = "";
		public bool autoKill = true;

		public UnityEvent onComplete = new UnityEvent();

		Tween tween;

		int _playCount = -1;

		/// <summary>Nothing here gives the animation a type or an end value, so its tween only runs its duration and moves nothing.</summary>
		void Awake()
		{
			float none = 0f;
			Tween t = ShortcutExtensions.FloatTween(gameObject, () => none, v => none = v, 1f, duration);
			if (!string.IsNullOrEmpty(id)) t.id = id;
			t.autoKill = autoKill;
			t.onComplete = () => onComplete.Invoke();
			t.onKill = () => { if (tween == t) tween = null; };
			tween = t;
		}

		void OnDestroy()
		{
			if (tween != null) tween.Kill();
			tween = null;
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
