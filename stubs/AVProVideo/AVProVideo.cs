// Stand-in for AVPro Video (RenderHeads.Media.AVProVideo) (not AVPro): a media player that opens a local file a frame later and keeps its play state; no picture.
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace RenderHeads.Media.AVProVideo
{
	public interface IMediaControl
	{
		void Play();
		void Stop();
		void Rewind();
		void SetLooping(bool bLooping);
	}

	public class MediaPlayer : MonoBehaviour
	{
		public enum FileLocation { AbsolutePathOrURL, RelativeToProjectFolder, RelativeToStreamingAssetsFolder, RelativeToDataFolder, RelativeToPeristentDataFolder }

		class Control_ : IMediaControl
		{
			internal bool playing, looping;
			internal float time;

			public void Play() { playing = true; }
			public void Stop() { playing = false; }
			public void Rewind() { time = 0f; }
			public void SetLooping(bool bLooping) { looping = bLooping; }
		}

		readonly Control_ control = new Control_();
		string openingPath;
		bool openingAutoPlay;

		public string m_VideoPath;

		public IMediaControl Control { get { return control; } }

		public bool VideoOpened { get; private set; }

		/// <summary>Stand-in state (not AVPro): whether the video is playing.</summary>
		public bool IsPlaying { get { return control.playing; } }

		/// <summary>Starts opening the file; it counts as open from the next frame when the file exists.</summary>
		public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
		{
			CloseVideo();
			if (string.IsNullOrEmpty(path)) return false;
			m_VideoPath = path;
			openingPath = location == FileLocation.RelativeToPeristentDataFolder ? Path.Combine(Application.persistentDataPath, path) : path;
			openingAutoPlay = autoPlay;
			return true;
		}

		public void CloseVideo()
		{
			VideoOpened = false;
			openingPath = null;
			control.playing = false;
			control.time = 0f;
		}

		void Update()
		{
			if (openingPath != null)
			{
				if (File.Exists(openingPath))
				{
					VideoOpened = true;
					if (openingAutoPlay) control.playing = true;
				}
				else
				{
					Debug.LogError("[AVProVideo] Failed to open " + openingPath);
				}
				openingPath = null;
			}
			if (VideoOpened && control.playing) control.time += Time.deltaTime;
		}
	}

	public class DisplayUGUI : MaskableGraphic
	{
		public MediaPlayer _mediaPlayer;
	}
}
