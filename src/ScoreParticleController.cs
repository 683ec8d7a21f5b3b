/*
 * EmitParticle runs only after SetReady and with a non-zero expAmount; it plays every child
 * attractor toward TopBar.updateExp, then clears both so each award is sent once.
 */
using UnityEngine;

public class ScoreParticleController : MonoBehaviour {
	public static int expAmount;
	public static bool isReady = false;
	public static ScoreParticleController instance;

	void Start () {
		instance = this;
	}

	public void SetReady()
	{
		isReady = true;
	}

	public void EmitParticle () {
		
		if(expAmount == 0 || !isReady)
			return;

		instance = this;
		ParticleAttractor[] attractors = GetComponentsInChildren<ParticleAttractor>();
		foreach (var attractor in attractors) {
			attractor.Play(TopBar.instance.updateExp, expAmount, false);
		}

		expAmount = 0;//just in a case
		isReady = false;//just in a case
	}

}
