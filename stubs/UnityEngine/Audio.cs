// Stand-in for Unity's audio: AudioSource, AudioClip, AudioListener, AudioMixer (not Unity). Nothing is heard;
// a source plays for its clip's length in (unscaled) game time.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

		/// <summary>
		/// Any name is accepted and true is always returned. Unity returns false when no exposed
		/// parameter has that name. For the same reason, GetFloat here fails for a name until it
		/// has been set, while Unity reads the mixer's current value.
		/// </summary>
		public bool SetFloat(string name, float value)
		{
			parameters[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
	}

	public class AudioMixerGroup : Object
	{
		public AudioMixer audioMixer { get; set; }
	}
}

namespace UnityEngine
{
	public enum AudioSourceCurveType { CustomRolloff = 0, SpatialBlend = 1, ReverbZoneMix = 2, Spread = 3 }

	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int frequency { get; private set; }
		public float length => frequency > 0 ? (float)samples / frequency : 0f;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
		}
	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		AnimationCurve spatialBlendCurve;
		AnimationCurve customRolloffCurve;
		float oneShotEnd;      // unscaled time when the last one-shot ends
		AudioClip currentClip;
		bool playing;
		float position;        // seconds into the clip when last started/paused/seeked
		float startedAt;       // unscaled time of that moment

		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public AudioMixerGroup outputAudioMixerGroup { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; }
		public float dopplerLevel { get; set; } = 1f;

		static float Now => Time.realtimeSinceStartup;

		public AudioClip clip
		{
			get { return currentClip; }
			set { if (value != currentClip) { Stop(); currentClip = value; } }
		}

		// Playback position in seconds; a clip that is not looped ends (and rewinds) at its length.
		public float time
		{
			get
			{
				Advance();
				return playing ? position + (Now - startedAt) * Math.Abs(pitch) : position;
			}
			set
			{
				Advance();
				position = value;
				startedAt = Now;
			}
		}

		public int timeSamples
		{
			get { return currentClip != null ? (int)(time * currentClip.frequency) : 0; }
			set { time = currentClip != null && currentClip.frequency > 0 ? (float)value / currentClip.frequency : 0f; }
		}

		public bool isPlaying
		{
			get
			{
				Advance();
				return playing || oneShotEnd > Now;
			}
		}

		// Starts (or resumes after Pause) from the current position.
		public void Play()
		{
			if (currentClip == null) return;
			Advance();
			playing = true;
			startedAt = Now;
		}

		public void Pause()
		{
			if (!playing) return;
			position = time;
			playing = false;
		}

		public void Stop()
		{
			playing = false;
			position = 0f;
			oneShotEnd = 0f;
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (clip == null) return;
			oneShotEnd = Math.Max(oneShotEnd, Now + clip.length / Math.Max(Math.Abs(pitch), 0.0001f));
		}

		/// <summary>
		/// Spread and ReverbZoneMix curves are dropped, and the two curves that are kept change
		/// nothing. In Unity, all four curve types shape how the source sounds.
		/// </summary>
		public void SetCustomCurve(AudioSourceCurveType type, AnimationCurve curve)
		{
			if (type == AudioSourceCurveType.SpatialBlend) spatialBlendCurve = curve;
			else if (type == AudioSourceCurveType.CustomRolloff) customRolloffCurve = curve;
		}

		void Advance()
		{
			if (!playing || currentClip == null) return;
			float length = currentClip.length;
			float pos = position + (Now - startedAt) * Math.Abs(pitch);
			if (pos < length) return;
			if (loop && length > 0f)
			{
				position = pos % length;
				startedAt = Now;
			}
			else
			{
				playing = false;
				position = 0f;
			}
		}
	}
}
