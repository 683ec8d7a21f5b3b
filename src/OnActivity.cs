/*
 * Relays this object's enable and disable callbacks to inspector-configured UnityEvents.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnActivity : MonoBehaviour {


	public UnityEvent onEnable;
	public UnityEvent onDisable;

	void OnEnable()
	{
		onEnable.Invoke();
	}

	void OnDisable()
	{
		onDisable.Invoke();
	}
}
