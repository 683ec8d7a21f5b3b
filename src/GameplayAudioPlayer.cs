/*
 * Exposes AudioManager gameplay sounds and game music fade-in to other components.
 */
using UnityEngine;

public class GameplayAudioPlayer : MonoBehaviour {

	public void play(string sound){
		AudioManager.instance.playGameplaySound (sound);
	}

	public void playMusic(){
		AudioManager.instance.fadeIn ("game");
	}
}
