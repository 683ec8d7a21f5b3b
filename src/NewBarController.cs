/*
 * Forwards per-frame updates, taps and app resume to its NewsBarItem, but only outside the game
 * scene; with inGameScene set it does nothing.
 */
using UnityEngine;

public class NewBarController : MonoBehaviour 
{
	public NewsBarItem item;
	public bool inGameScene;
	
	// Update is called once per frame
	void Update () {
		if (!inGameScene) {
			item.update (gameObject);
		}
	}

	public void actionOnTap()
	{
		if (!inGameScene) {
			item.onClick ();
		}
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus) {
			if (!inGameScene) {
				item.getBehaviourClass ().unPause ();
			}
		}
	}
}
