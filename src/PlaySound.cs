/*
 * Plays the soundKey menu sound once on Start unless trigger is set, and again on each play call.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour {

    public bool trigger;
    public string soundKey;

    private void Start()
    {
        if (trigger)
            return;
        AudioManager.instance.playMenuSound(soundKey);
    }

    public void play() {
        AudioManager.instance.playMenuSound(soundKey);
    }

}
