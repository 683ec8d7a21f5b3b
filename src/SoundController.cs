/*
 * Configures this object's AudioSource from the AudioManager settings for its category: distances,
 * mixer group, optional spatial blend and custom rolloff curves, random pitch, optional Doppler
 * level, and a clip taken from a shared rotating list.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundController : MonoBehaviour {

	public enum SoundCategory{	
		movingObstacle,
		fallingObject,
		nearMiss,
		zonePass,
		minecart
	}

	public SoundCategory category;

	private AudioSource audioSource;

	void Awake(){
		audioSource = GetComponent<AudioSource> ();
	}

	public void init(){
		
		AudioManager.SoundSettings soundSettings = AudioManager.instance.gameplaySoundsSettings.Find (x => x.category == this.category);
		// Without settings for this category, the source keeps its own configuration.
		if (soundSettings == null) {
			return;
		}

		audioSource.minDistance = soundSettings.minDistance;
		audioSource.maxDistance = soundSettings.maxDistance;
		audioSource.outputAudioMixerGroup = soundSettings.mixerGroup;
		if (soundSettings.useSpatialBlendCurve && soundSettings.spatialBlendCurve.length > 0) {
			audioSource.SetCustomCurve (AudioSourceCurveType.SpatialBlend, soundSettings.spatialBlendCurve);
		}
		if (soundSettings.volumeCurve.length > 0) {
			audioSource.rolloffMode = AudioRolloffMode.Custom; 
			audioSource.SetCustomCurve (AudioSourceCurveType.CustomRolloff, soundSettings.volumeCurve);
		}

		audioSource.pitch = Random.Range (soundSettings.pitchMin, soundSettings.pitchMax);
		// Takes the shared list's head and moves it to the tail, so successive controllers of the
		// same category cycle through the clips in the order shuffleGameplaySounds left them.
		if (soundSettings.randomSounds != null && soundSettings.randomSounds.Count > 0) {
			audioSource.clip = soundSettings.randomSounds [0];			
			soundSettings.randomSounds.Add (soundSettings.randomSounds [0]);
			soundSettings.randomSounds.RemoveAt (0);
		}

		if (soundSettings.changeDopplerLevel) {
			audioSource.dopplerLevel = soundSettings.dopplerLevel;
		}
	}
}
