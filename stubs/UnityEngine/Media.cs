// Stand-in for the Unity engine's WWW and WWWForm: real reads of file:// and http:// URLs (done
// when the request is made), with the reply as text, bytes, a texture, an audio clip or a movie
// whose length is read from the Ogg Vorbis stream.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
	}

	public class WWW
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly string url;
		AudioClip clip;
		MovieTexture movie_;
		public string error { get; private set; }
		public byte[] bytes { get; private set; } = new byte[0];
		/// <summary>
		/// Always true, since the constructor finishes the whole read before returning; Unity's WWW
		/// downloads in the background and reports false until the download is done.
		/// </summary>
		public bool isDone => true;

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			try
			{
				if (url != null && url.StartsWith("file://", StringComparison.Ordinal))
					bytes = File.ReadAllBytes(url.Substring("file://".Length));
				else if (url != null && url.StartsWith("http://", StringComparison.Ordinal))
				{
					var reply = (form == null ? http.GetAsync(url) : http.PostAsync(url, new FormUrlEncodedContent(form.fields))).GetAwaiter().GetResult();
					if (!reply.IsSuccessStatusCode) error = (int)reply.StatusCode + " " + reply.ReasonPhrase;
					else bytes = reply.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
				}
				else error = "unsupported URL";
			}
			catch (Exception e) when (e is IOException || e is HttpRequestException || e is UnauthorizedAccessException || e is TaskCanceledException)
			{
				error = e.Message;
			}
		}

		public string text => System.Text.Encoding.UTF8.GetString(bytes);
		public Texture2D texture => new Texture2D(url);
		public AudioClip audioClip => clip ??= new AudioClip { source = url, ready = error == null, length_ = OggLength(bytes) };
		public MovieTexture movie => movie_ ??= new MovieTexture { source = url, clip = audioClip };

		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
		public static string UnEscapeURL(string s) => WebUtility.UrlDecode(s);

		/// <summary>Seconds of the Vorbis stream: its last granule position over its sample rate.</summary>
		static float OggLength(byte[] b)
		{
			int rate = 0, serial = 0;
			long granule = 0;
			for (int p = 0; p + 27 <= b.Length && b[p] == 'O' && b[p + 1] == 'g' && b[p + 2] == 'g' && b[p + 3] == 'S';)
			{
				int segments = b[p + 26], body = p + 27 + segments, size = 0;
				for (int i = 0; i < segments; i++) size += b[p + 27 + i];
				int pageSerial = BitConverter.ToInt32(b, p + 14);
				if (rate == 0 && body + 16 <= b.Length && b[body] == 1 && System.Text.Encoding.ASCII.GetString(b, body + 1, 6) == "vorbis")
				{
					rate = BitConverter.ToInt32(b, body + 12);
					serial = pageSerial;
				}
				long g = BitConverter.ToInt64(b, p + 6);
				if (rate != 0 && pageSerial == serial && g > 0) granule = g;
				p = body + size;
			}
			return rate == 0 ? 0 : (float)granule / rate;
		}
	}
}
