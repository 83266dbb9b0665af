// Stand-ins for UnityEngine.WWW and WWWForm (Unity engine, not available outside Unity): real HTTP
// through .NET's HttpClient, running in the background while the game polls isDone or yields it.
// A downloaded sound is a blank clip.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		public Hashtable headers
		{
			get { return new Hashtable { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}

		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? string.Empty)))); }
		}
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		byte[] body = new byte[0];
		string failure;
		AudioClip clip;
		readonly int startFrame;

		public string url { get; private set; }

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
		{
		}

		public WWW(string url, byte[] postData) : this(url, postData, null)
		{
		}

		public WWW(string url, byte[] postData, Hashtable headers)
		{
			this.url = url;
			startFrame = Time.frameCount;
			HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			string contentType = "application/x-www-form-urlencoded";
			if (headers != null)
				foreach (DictionaryEntry h in headers)
				{
					string key = h.Key.ToString(), value = h.Value.ToString();
					if (key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
						contentType = value;
					else
						request.Headers.TryAddWithoutValidation(key, value);
				}
			if (postData != null)
			{
				request.Content = new ByteArrayContent(postData);
				request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
			}
			task = Fetch(request);
		}

		async Task Fetch(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
				{
					body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode)
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				failure = e.InnerException?.Message ?? e.Message;
			}
		}

		// As Unity's, a download is never done in the frame that started it.
		public bool isDone
		{
			get { return task.IsCompleted && Time.frameCount > startFrame; }
		}

		public float progress
		{
			get { return isDone ? 1f : 0f; }
		}

		public string error
		{
			get { return isDone ? failure : null; }
		}

		public byte[] bytes
		{
			get { return isDone ? body : new byte[0]; }
		}

		public string text
		{
			get { return isDone ? Encoding.UTF8.GetString(body) : string.Empty; }
		}

		public AudioClip audioClip
		{
			get { return GetAudioClip(true); }
		}

		// As Unity's: the clip is there at once and is ready to play when the download has come.
		public AudioClip GetAudioClip(bool threeD)
		{
			if (clip == null && !(isDone && failure != null))
			{
				clip = AudioClip.Placeholder(System.IO.Path.GetFileNameWithoutExtension(url.Split('?')[0]));
				clip.ready = () => isDone && failure == null;
			}
			return clip;
		}

		public Texture2D texture
		{
			get { return new Texture2D(4, 4); }
		}

		public static string EscapeURL(string s)
		{
			return Uri.EscapeDataString(s);
		}

		// Frees the clip made from the download, as Unity does.
		public void Dispose()
		{
			if (clip != null)
				clip.destroyed = true;
		}
	}
}
