/*
 * Central audio hub reached through a static instance: it plays keyed one-shot effects, loops a
 * menu ambient between a cue point and the clip end, and plays gameplay music as a start clip
 * followed by an end clip. Menu and gameplay music play on two sources that coroutines crossfade
 * or fade in steps of 0.05 s. Mute states are exposed mixer parameters set to 0 dB or -80 dB,
 * loaded from ES2 saves in Awake. Each gameplay track start raises a round counter, and once that
 * counter reaches musicDurationInRound, Update picks a different ambient at the next scene change.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {

	[System.Serializable]
	public struct Ambient{
		public AudioClip ambient;
		public float ambientCue; // in seconds
	}

	[System.Serializable]
	public struct Sfx{
		public string key;
		public AudioClip sound;
		public float offset; //time in sec when the sound is begin played
		public float minPitch;
		public float maxPitch;
		public bool pitchEnabled;
	}

	[System.Serializable]
	public struct Track{
		public AudioClip trackStart;
		public AudioClip trackEnd;
	}

	/// <summary>
	/// Per-category settings that SoundController.init copies onto an AudioSource. Because this is
	/// a class, randomSounds is one list shared and rotated by every controller of that category.
	/// </summary>
	[System.Serializable]
	public class SoundSettings{
		public SoundController.SoundCategory category;
		public AudioMixerGroup mixerGroup;
		public int minDistance;
		public int maxDistance;
		public float pitchMin;
		public float pitchMax;
		public bool useSpatialBlendCurve;
		public AnimationCurve spatialBlendCurve;
		public AnimationCurve volumeCurve;
		public bool changeDopplerLevel;
		public float dopplerLevel;
		[Tooltip("leave empty, if not used")]
		public List<AudioClip> randomSounds;
	}

	public enum soundGroup{
		sfx,
		music
	}

	public static AudioManager instance;

	public AudioSource gameAudio;
	public AudioSource barrelRollSource; // for inside sound
	public AudioSource menuAudio;
	public AudioSource sfxAudio;
	public AudioSource sfxAudioPitch;
	public AudioSource currencyAudioPitch;
	public List<Sfx> sfxsMenu = new List<Sfx> ();
	public List<Sfx> sfxsGameplay = new List<Sfx>();
	public AudioSource sfxAudioCont;
	public AudioSource sfxAudioScoreIndicator;
	public AudioSource reviveSound;
	public List<AudioClip> indicatorSounds = new List<AudioClip>();
	public List<Sfx> barrelRolls = new List<Sfx>();
	public List<Sfx> runStarts = new List<Sfx>();
	public List<Ambient> ambients = new List<Ambient> ();
	public List<Track> tracks = new List<Track>();
	public int musicDurationInRound = 6;
	public float currencyPitchIncrease;
	public float reviveFadeTime = 0.3f;
	public float xpFadeTime = 0.3f;
	public float crossfadeDuration = 0.5f;

	public List<SoundSettings> gameplaySoundsSettings = new List<SoundSettings>();

	/// <summary>
	/// id indexes ambients for introLoop; counter counts gameplay track starts since the ambient
	/// last changed.
	/// </summary>
	private int id;
	private int counter;
	private int lastID;
	private int lastCuePoint;
	private SceneName lastLevel = SceneName.init;

	private int indicatorI;
	private int lastTrack = -1;
	private bool ambientPlaying;
	private bool isAmbientEnabled = true;
	private Coroutine introLoopedAmbient;

	/// <summary>
	/// Cached yield shared by crossfade and fadeTo, whose loop step of 0.05 matches it, so the loop
	/// variable roughly tracks elapsed seconds.
	/// </summary>
	private WaitForSeconds wait = new WaitForSeconds (0.05f);


	void Awake()
	{
		instance = this;
		// Initial ambient index, a rounded float in 0..Count-1; with one ambient it is 0.
		id = Mathf.RoundToInt(Random.Range (0f, ambients.Count - 1));

		// Saved toggles override GameManager's defaults only when a save exists, and reach the
		// mixer at once without fading.
		if (ES2.Exists ("bIsSoundOn")) {
			GameManager.bIsSoundOn = ES2.Load<bool> ("bIsSoundOn");
			setVolume (AudioManager.soundGroup.sfx, GameManager.bIsSoundOn);
		}

		if (ES2.Exists ("bIsMusicOn")) {
			GameManager.bIsMusicOn = ES2.Load<bool> ("bIsMusicOn");
			setVolume (AudioManager.soundGroup.music, GameManager.bIsMusicOn);
		}
	}

	void Start(){	

		if (TutorialManager.instance.isTutorialOn) {
			return;
		}
		
		startAmbient ();
	}

	void Update(){	
		SceneName current = GameManager.currentScene;
		// Acts only on the frame the scene changes. With 4 ambients the floor of Range(0, 3.9)
		// gives 0..3, and a repeat of the last index 2 becomes 3.
		if (current != lastLevel) {		
			if (counter >= musicDurationInRound) {					
				id = Mathf.FloorToInt(Random.Range (0f, ambients.Count - 0.1f));
				if (id == lastID) {
					id = (id + 1) % ambients.Count;
				}
				lastID = id;
				counter = 0;
			}
		}
		lastLevel = current;
	}

	private IEnumerator crossfade(AudioSource fromAudio, AudioSource toAudio){
		float fromStartValue = fromAudio.volume;
		float toStartValue = toAudio.volume;

		// Runs for about crossfadeDuration seconds; afterwards toAudio is forced to full volume
		// and fromAudio is stopped, whatever the last lerp reached.
		for (float i = 0; i <= crossfadeDuration; i += 0.05f) {
			fromAudio.volume = Mathf.Lerp (fromStartValue, 0f, i / crossfadeDuration);
			toAudio.volume = Mathf.Lerp (toStartValue, 1f, i / crossfadeDuration);
			yield return wait;
		}
		toAudio.volume = 1f;
		fromAudio.Stop ();
	}

	public void turnOff(string whichSource) {		
		// Names other than "game" and "menu" fall back to gameAudio without touching any flag; the
		// volume drops at once, unlike fadeOut.
		AudioSource source = gameAudio;
		if (whichSource.Equals ("game")) {
			isAmbientEnabled = false;
			source = gameAudio;
		} else if (whichSource.Equals ("menu")) {
			source = menuAudio;
			ambientPlaying = false;
		}
		source.volume = 0f;
	}

	public void fadeOut(string whichSource, bool shouldPause = false){		
		AudioSource source = gameAudio;
		if (whichSource.Equals ("game")) {
			isAmbientEnabled = false;
			source = gameAudio;
		} else if (whichSource.Equals ("menu")) {
			ambientPlaying = false;			
			source = menuAudio;
		}

		// With shouldPause the source pauses at zero, so fadeIn with shouldResume continues from
		// the same position.
		StartCoroutine(fadeTo (source, 0f, crossfadeDuration, shouldPause));
	}

	public void fadeIn(string whichSource, float duration = -1f, bool shouldResume = false){
		AudioSource source = gameAudio;
		if (whichSource.Equals ("game")) {
			source = gameAudio;
		} else if (whichSource.Equals ("menu")) {
			ambientPlaying = true;
			source = menuAudio;
		}

		// -1 is the sentinel for using crossfadeDuration.
		if (Mathf.Approximately (duration, -1f)) {
			duration = crossfadeDuration;
		}

		// A paused or stopped source must play again before a fade can be heard.
		if (shouldResume) {
			source.Play ();
		}

		StartCoroutine(fadeTo (source, 1f, duration));
	}

	private IEnumerator fadeTo(AudioSource audio, float volume, float duration, bool shouldPause = false){
		float startVolume = audio.volume;

		for (float i = 0; i <= duration; i += 0.05f) {
			audio.volume = Mathf.Lerp (startVolume, volume, i / duration);
			yield return wait;
		}

		audio.volume = volume;

		if (shouldPause) {
			audio.Pause ();
		}
	}

	//if there are sounds that are supposed to continue without being interrupted
	public void playMenuSoundCont(string key){
		if (!GameManager.bIsSoundOn) {
			return;
		}

		Sfx sfx = getSoundWithKey (sfxsMenu, key);

		// Volume is set to full in case a fade left it lower.
		sfxAudioCont.clip = sfx.sound;
		sfxAudioCont.volume = 1f;
		sfxAudioCont.Play ();
	}

	public void stopMenuSoundCont(){
		if (sfxAudioCont != null) {
			sfxAudioCont.Stop ();
		}
	}

	public void fadeMenuSoundCont(){
		if (sfxAudioCont != null) {
			StartCoroutine(FadeOut(sfxAudioCont, xpFadeTime));
		}
	}

	public void playMenuSound(string key){
		if (!GameManager.bIsSoundOn) {
			return;
		}

		StartCoroutine (playMenuSoundWithOffset (key));
	}

	private IEnumerator playMenuSoundWithOffset(string key){
		Sfx sound = getSoundWithKey (sfxsMenu, key);

		// Offsets of 0.01 s or less play without waiting.
		if (sound.offset > 0.01f) {
			yield return new WaitForSeconds (sound.offset);
		}

		if (sound.pitchEnabled) {
			// The random pitch goes to the exposed Pitch parameter on the mixer that gameAudio
			// outputs to, then the clip plays on sfxAudioPitch.
			gameAudio.outputAudioMixerGroup.audioMixer.SetFloat ("Pitch", Random.Range(sound.minPitch, sound.maxPitch));
			sfxAudioPitch.PlayOneShot (sound.sound);
		} else {
			sfxAudio.PlayOneShot (sound.sound);
		}

		// These two keys also fade out the menu music.
		if (key.Equals ("characterunlocking") || key.Equals("rankup")) {
			fadeOut ("menu");
		}
	}

	public void playGameplaySound(string key, float pitch){
		if (!GameManager.bIsSoundOn) {
			return;
		}

		Sfx sfx = getSoundWithKey (sfxsGameplay, key);

		// The requested pitch is clamped to the entry's range: 1.5 with a range of 0.8 to 1.2
		// sends 1.2 to PitchCurrency.
		float pitchVal = Mathf.Clamp (pitch, sfx.minPitch, sfx.maxPitch);
		gameAudio.outputAudioMixerGroup.audioMixer.SetFloat ("PitchCurrency", pitchVal);
		currencyAudioPitch.PlayOneShot (sfx.sound);
	}

	public void playGameplaySound(string key){
		if (!GameManager.bIsSoundOn) {
			return;
		}

		StartCoroutine (playGameplaySoundWithOffset (key));
	}

	private IEnumerator playGameplaySoundWithOffset(string key){
		Sfx sound = getSoundWithKey (sfxsGameplay, key);
		// Unlike the menu version, this always yields, even for a zero offset.
		yield return new WaitForSeconds (sound.offset);
		if (sound.pitchEnabled) {
			gameAudio.outputAudioMixerGroup.audioMixer.SetFloat ("Pitch", Random.Range(sound.minPitch, sound.maxPitch));
			sfxAudioPitch.PlayOneShot (sound.sound);
		} else {
			sfxAudio.PlayOneShot (sound.sound);
		}
	}

	public void playIndicatorSound(){
		if (!GameManager.bIsSoundOn) {
			return;
		}
		// Round-robin over indicatorSounds: with three clips, calls play 0, 1, 2, 0.
		sfxAudioScoreIndicator.PlayOneShot (indicatorSounds[indicatorI]);
		indicatorI = (indicatorI + 1) % indicatorSounds.Count;
	}

	public void shuffleIndicators(){
		Utilities.Shuffle (indicatorSounds);
		indicatorI = 0;
	}

	public void playRunStart(){
		if (!GameManager.bIsSoundOn) {
			return;
		}

		// Stops the ambient loop so it no longer seeks back to the cue point during the run.
		if (introLoopedAmbient != null) {
			StopCoroutine (introLoopedAmbient);
		}

		fadeOut ("menu");
		ambientPlaying = false;

		// Plays the head of runStarts, then moves it to the tail, so repeated calls walk through
		// the shuffled order.
		Sfx sfx = runStarts [0];

		float pitch = Random.Range (sfx.minPitch, sfx.maxPitch);
		gameAudio.outputAudioMixerGroup.audioMixer.SetFloat ("Pitch", Mathf.Clamp(pitch, sfx.minPitch, sfx.maxPitch));
		sfxAudio.PlayOneShot (sfx.sound);

		runStarts.Add (runStarts [0]);
		runStarts.RemoveAt(0);
	}

	public void shuffleRunsStarts(){
		Utilities.Shuffle (runStarts);
	}

	public void playBarrelRoll(){
		if (!GameManager.bIsSoundOn) {
			return;
		}

		// Same rotation as run starts, but the pitch is set on the mixer behind barrelRollSource.
		Sfx sfx = barrelRolls [0];

		float pitch = Random.Range (sfx.minPitch, sfx.maxPitch);
		barrelRollSource.outputAudioMixerGroup.audioMixer.SetFloat ("Pitch", Mathf.Clamp(pitch, sfx.minPitch, sfx.maxPitch));
		barrelRollSource.PlayOneShot (sfx.sound);

		barrelRolls.Add (barrelRolls[0]);
		barrelRolls.RemoveAt(0);
	}

	public void shuffleBarrelRolls(){
		Utilities.Shuffle (barrelRolls);
	}

	public void shuffleGameplaySounds(){
		int count = gameplaySoundsSettings.Count;
		for (int i = 0; i < count; i++) {
			// Only non-empty lists are shuffled; SoundController.init rotates these lists as it
			// assigns clips.
			if (gameplaySoundsSettings [i].randomSounds != null && gameplaySoundsSettings [i].randomSounds.Count > 0) {
				Utilities.Shuffle (gameplaySoundsSettings [i].randomSounds);
			}
		}
	}

	private Sfx getSoundWithKey(List<Sfx> sounds, string key){
		// List.Find returns default(Sfx) for a missing key: null clip and zero offset and pitches.
		return sounds.Find (x => x.key == key);
	}

	public Sfx getSound(string key){
		return getSoundWithKey (sfxsGameplay, key);
	}

	public void toggleVolume(soundGroup _group, bool _enabled)
	{
		// Faded counterpart of setVolume; fadeVolume reaches 0 dB (full) or -80 dB (silent) over
		// about one second.
		if (_group == soundGroup.music) {
			if (_enabled) {
				StartCoroutine (fadeVolume (0f, "MusicVolume"));
			} else {
				StartCoroutine (fadeVolume (-80f, "MusicVolume"));
			}
		}
		else if (_group == soundGroup.sfx) {
			if (_enabled) {
				StartCoroutine (fadeVolume (0f, "SfxVolume"));
			}
			else {
				StartCoroutine (fadeVolume (-80f, "SfxVolume"));
			}
		}
	}

	public void setVolume(soundGroup _group, bool _enabled)
	{
		if (_group == soundGroup.music) {
			if (_enabled) {
				gameAudio.outputAudioMixerGroup.audioMixer.SetFloat ("MusicVolume", 0);
			}
			else {
				gameAudio.outputAudioMixerGroup.audioMixer.SetFloat ("MusicVolume", -80);
			}
		}
		else if (_group == soundGroup.sfx) {
			if (_enabled) {
				gameAudio.outputAudioMixerGroup.audioMixer.SetFloat ("SfxVolume", 0);
			}
			else {
				gameAudio.outputAudioMixerGroup.audioMixer.SetFloat ("SfxVolume", -80);
			}
		}
	}

	private IEnumerator fadeVolume(float endValue, string param){
		float startValue	;
		// Starts from the parameter's current value, so toggling mid-fade begins from the present
		// level.
		gameAudio.outputAudioMixerGroup.audioMixer.GetFloat (param, out startValue);
		float val = startValue;

		// i advances by frame time up to 1, so the fade lasts about a second; the final SetFloat
		// lands exactly on endValue.
		for (float i = 0; i <= 1f; i += Time.deltaTime) {
			val = Mathf.Lerp (startValue, endValue, i);
			gameAudio.outputAudioMixerGroup.audioMixer.SetFloat (param, val);
			yield return new WaitForSeconds (Time.deltaTime);
		}

		gameAudio.outputAudioMixerGroup.audioMixer.SetFloat (param, endValue);
	}

	public void startAmbient(){
		if (ambientPlaying || !GameManager.bIsMusicOn) {
			return;
		}
			
		ambientPlaying = true;	
		introLoopedAmbient = StartCoroutine (introLoop ());   

		StartCoroutine (crossfade (gameAudio, menuAudio));
		// Cancels a pending switch to the gameplay end clip so it cannot start over the menu
		// ambient.
		CancelInvoke ("playGameplayLoop");
	}

	private IEnumerator introLoop(){
		menuAudio.clip = ambients [id].ambient;
		menuAudio.timeSamples = 0;
		menuAudio.Stop ();
		menuAudio.Play ();		
		float maxDelta = Time.deltaTime;

		// Waits until 1.5 times the longest frame time seen remains, so the seek lands before the
		// clip ends: at 44100 Hz with 0.02 s frames that is 1323 samples early.
		while (menuAudio.timeSamples < menuAudio.clip.samples - menuAudio.clip.frequency * maxDelta * 1.5f) {
			yield return null;
			if (Time.deltaTime > maxDelta) {
				maxDelta = Time.deltaTime;
			}
		}

		// While in the menu, jumps back to ambientCue seconds (8 s at 44100 Hz is sample 352800)
		// and waits again; after the scene changes the coroutine ends and the clip plays out.
		while (GameManager.currentScene == SceneName.menu) {
			menuAudio.timeSamples = Mathf.RoundToInt (ambients [id].ambientCue * menuAudio.clip.frequency);

			while (menuAudio.timeSamples < menuAudio.clip.samples - menuAudio.clip.frequency * maxDelta * 1.5f) {
				yield return null;
				if (Time.deltaTime > maxDelta) {
					maxDelta = Time.deltaTime;
				}
			}
		}
	}

	/// <summary>
	/// Linear fade over about FadeTime seconds: a start volume of 1 with FadeTime 0.3 drops about
	/// 3.3 per second. The volume is restored after Stop so the next Play uses the original level.
	/// </summary>
	private static IEnumerator FadeOut(AudioSource audioSource, float FadeTime) {
		float startVolume = audioSource.volume;

		while (audioSource.volume > 0) {
			audioSource.volume -= startVolume * Time.deltaTime / FadeTime;

			yield return null;
		}

		audioSource.Stop ();
		audioSource.volume = startVolume;
	}

	public void playGameplayMusic()
	{
		if (!GameManager.bIsMusicOn) {
			return;
		}

		if (gameAudio.isPlaying) {
			return;
		}

		// Avoids repeating the last track with a second draw, then a step forward: with three
		// tracks and lastTrack 1, draws of 1 and 1 give 2.
		int which = Random.Range(0, tracks.Count);
		if (which == lastTrack) {
			which = Random.Range(0, tracks.Count);
			if (which == lastTrack) {
				which = (which + 1) % tracks.Count;
			}
		}
		gameAudio.clip = tracks [which].trackStart;
		lastTrack = which;
		gameAudio.Play ();
		gameAudio.volume = 1f;
		gameAudio.timeSamples = 0;

		// Switches to the end clip when the start clip finishes; counter feeds the ambient change
		// in Update.
		Invoke ("playGameplayLoop", gameAudio.clip.length);
		counter++;
	}

	private void playGameplayLoop()
	{
		if (!GameManager.bIsMusicOn) {
			return;
		}
		gameAudio.clip = tracks [lastTrack].trackEnd;
		gameAudio.timeSamples = 0;
		gameAudio.Play ();
		gameAudio.volume = 1f;
	}

	public void fadeRevive(){
		StartCoroutine (FadeOut (reviveSound, reviveFadeTime));
	}

	public void stopRevive(){
		reviveSound.Stop ();
	}

	public void playReviveSound(){
		if (!GameManager.bIsSoundOn) {
			return;
		}
		reviveSound.Play ();
	}

	public bool rewindGameplayMusic(float toTime){
		// Moves back toTime seconds, clamped at the start: at 5 s, rewinding 2 seeks to 3 s
		// (sample 132300 at 44100 Hz) and returns true; rewinding 7 seeks to 0 and returns false.
		float timeNow = gameAudio.time - toTime;
		if (timeNow < 0) {
			timeNow = 0f;
		}
		gameAudio.timeSamples = Mathf.RoundToInt (timeNow * gameAudio.clip.frequency);
		return timeNow > 0f;
	}
}
