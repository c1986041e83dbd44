// Stand-in for UnityEngine.WWW: a real HTTP GET or POST to the URL as UrlRewriter maps it; isDone waits for the answer.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		// For the start: maps the code's URL to the one fetched (file:// URLs are read from disk).
		public static Func<string, string> UrlRewriter;

		readonly Task task;
		byte[] body;
		string failure;
		AssetBundle bundle;

		public WWW(string url) : this(url, (byte[])null)
		{
		}

		public WWW(string url, byte[] postData)
		{
			this.url = url;
			string target = UrlRewriter != null ? UrlRewriter(url) : url;
			task = Task.Run(() => Fetch(target, postData));
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		public string url { get; private set; }

		// Waits for the answer, so a coroutine yielding this resumes on its next step with the result,
		// the same in every run.
		public bool isDone
		{
			get
			{
				task.Wait();
				return true;
			}
		}

		public float progress
		{
			get { return isDone ? 1f : 0f; }
		}

		public override bool keepWaiting
		{
			get { return !isDone; }
		}

		// null on success; otherwise the status ("404 Not Found") or what went wrong.
		public string error
		{
			get { return isDone ? failure : null; }
		}

		public byte[] bytes
		{
			get { return isDone && body != null ? body : new byte[0]; }
		}

		public string text
		{
			get
			{
				byte[] data = bytes;
				int start = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, start, data.Length - start);
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (bundle == null && error == null)
				{
					bundle = AssetBundle.LoadFromMemory(bytes);
				}
				return bundle;
			}
		}

		public void Dispose()
		{
		}

		async Task Fetch(string target, byte[] postData)
		{
			try
			{
				if (target.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					body = File.ReadAllBytes(new Uri(target).LocalPath);
					return;
				}
				HttpResponseMessage response = postData != null
					? await client.PostAsync(target, new ByteArrayContent(postData)).ConfigureAwait(false)
					: await client.GetAsync(target).ConfigureAwait(false);
				body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode)
				{
					failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				failure = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}
	}
}
