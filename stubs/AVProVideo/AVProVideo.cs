// Stand-in for AVPro Video (RenderHeads.Media.AVProVideo) (not AVPro): a media player that opens a local file a frame later; no picture, so play/stop/rewind/loop have nothing to do.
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
		public enum FileLocation { AbsolutePathOrURL }

		class Control_ : IMediaControl
		{
			public void Play() { }
			public void Stop() { }
			public void Rewind() { }
			public void SetLooping(bool bLooping) { }
		}

		readonly Control_ control = new Control_();
		string openingPath;

		public IMediaControl Control { get { return control; } }

		public bool VideoOpened { get; private set; }

		/// <summary>Starts opening the file; it counts as open from the next frame when the file exists.</summary>
		public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
		{
			CloseVideo();
			if (string.IsNullOrEmpty(path)) return false;
			openingPath = path;
			return true;
		}

		public void CloseVideo()
		{
			VideoOpened = false;
			openingPath = null;
		}

		void Update()
		{
			if (openingPath == null) return;
			if (File.Exists(openingPath)) VideoOpened = true;
			else Debug.LogError("[AVProVideo] Failed to open " + openingPath);
			openingPath = null;
		}
	}

	public class DisplayUGUI : MaskableGraphic
	{
	}
}
