using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Flies reward particles (gems, experience) from here to the target; onArrive is called when
/// they get there. ParticleController sees it as running until then.
/// </summary>
public class ParticleAttractor : MonoBehaviour
{
	public Transform target;
	public string soundToPlayOnStart;
	public float flightTime = 1f;
	public bool particlesStarted;

	/// <summary>
	/// amount is passed to onArrive; unscaledTime counts the flight in real time, for screens that
	/// may pause the game.
	/// </summary>
	public void Play(Action<float> onArrive, int amount, bool unscaledTime = false)
	{
		if (ParticleController.instance != null && !ParticleController.instance.activeParticles.Contains(this))
		{
			ParticleController.instance.addParticles(this);
		}
		StartCoroutine(fly(onArrive, amount, unscaledTime));
	}

	IEnumerator fly(Action<float> onArrive, int amount, bool unscaledTime)
	{
		particlesStarted = true;
		if (!string.IsNullOrEmpty(soundToPlayOnStart))
		{
			AudioManager.instance.playMenuSound(soundToPlayOnStart);
		}

		ParticleSystem system = GetComponent<ParticleSystem>();
		if (system != null)
		{
			system.Play();
		}

		Vector3 start = transform.position;
		for (float t = 0f; t < flightTime; t += unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime)
		{
			if (target != null)
			{
				transform.position = Vector3.Lerp(start, target.position, t / flightTime);
			}
			yield return null;
		}
		transform.position = start;

		if (system != null)
		{
			system.Stop();
		}
		particlesStarted = false;

		if (onArrive != null)
		{
			onArrive(amount);
		}
	}
}
