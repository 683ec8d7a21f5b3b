/*
 * Each time the object is enabled, its particle renderer is drawn at sorting order -1.
 */
using UnityEngine;

public class ParticleLayerFixer : MonoBehaviour {

	void OnEnable()
	{
		var particles = GetComponent<ParticleSystem>();
		particles.GetComponent<Renderer>().sortingOrder = -1;
	}
}
