// Stand-in for Unity's WWW (not Unity): fetches file:// and http(s):// addresses. The fetch is done
// when the object is made, so a coroutine that yields it goes on in the same frame.
using System;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		byte[] m_Bytes;

		public WWW(string url)
		{
			this.url = url;
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
					m_Bytes = File.ReadAllBytes(new Uri(url).LocalPath);
				else
				{
					using (HttpResponseMessage r = s_Client.GetAsync(url).GetAwaiter().GetResult())
					{
						m_Bytes = r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
						if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				error = e.Message;
				m_Bytes = new byte[0];
			}
		}

		public string url { get; }
		public string error { get; }
		public override bool keepWaiting { get { return false; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(m_Bytes); } }

		/// <summary>A blank texture of the PNG's size (the pixels are not decoded).</summary>
		public Texture2D texture
		{
			get
			{
				int w = 8, h = 8;
				if (m_Bytes.Length >= 24 && m_Bytes[1] == 'P' && m_Bytes[2] == 'N' && m_Bytes[3] == 'G')
				{
					w = (m_Bytes[16] << 24) | (m_Bytes[17] << 16) | (m_Bytes[18] << 8) | m_Bytes[19];
					h = (m_Bytes[20] << 24) | (m_Bytes[21] << 16) | (m_Bytes[22] << 8) | m_Bytes[23];
				}
				return new Texture2D(w, h) { name = "" };
			}
		}

		public Texture2D textureNonReadable { get { return texture; } }
	}
}
