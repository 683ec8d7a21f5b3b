/*
 * Forwards a gameplay sound key to the shared AudioManager instance.
 */
using UnityEngine;

public class AudioConnector : MonoBehaviour {

	public void playGameplaySound(string key)
	{
		AudioManager.instance.playGameplaySound (key);
	}
}
