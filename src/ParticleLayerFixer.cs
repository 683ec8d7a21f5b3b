using UnityEngine;

public class ParticleLayerFixer : MonoBehaviour {

	void OnEnable()
	{
		var p = GetComponent<ParticleSystem>();
		// Requires a ParticleSystem and Renderer here; -1 draws behind default-order renderers.
		p.GetComponent<Renderer>().sortingOrder = -1;
	}
}
