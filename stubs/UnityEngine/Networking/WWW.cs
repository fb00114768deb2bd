// Stand-in for Unity's WWW (UnityEngine): fetches an http(s) URL in the background or reads a file:// URL;
// a coroutine that yields it waits until isDone, which is never before the frame after the request (as a real download).
// A frame takes real time: while a request is pending, isDone waits for it up to one frame's time, once a frame.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		static int waitedFrame = -1;
		readonly Task task;
		readonly int startFrame = Time.frameCount;
		string textResult = "", errorResult;

		public WWW(string url)
		{
			this.url = url;
			var uri = Uri.TryCreate(url, UriKind.Absolute, out var u) ? u : null;
			if (uri != null && uri.IsFile)
			{
				try
				{
					textResult = File.ReadAllText(uri.LocalPath);
				}
				catch (Exception e)
				{
					errorResult = "Cannot read file: " + e.Message;
				}
				task = Task.CompletedTask;
			}
			else if (uri != null && (uri.Scheme == "http" || uri.Scheme == "https"))
				task = Fetch(uri);
			else
			{
				errorResult = "Invalid URL: " + url;
				task = Task.CompletedTask;
			}
		}

		async Task Fetch(Uri uri)
		{
			try
			{
				using (var response = await client.GetAsync(uri).ConfigureAwait(false))
				{
					var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode)
						errorResult = (int)response.StatusCode + " " + response.ReasonPhrase;
					textResult = body;
				}
			}
			catch (Exception e)
			{
				errorResult = e.InnerException?.Message ?? e.Message;
			}
		}

		public string url { get; private set; }

		public bool isDone
		{
			get
			{
				if (!task.IsCompleted && waitedFrame != Time.frameCount)
				{
					waitedFrame = Time.frameCount;
					task.Wait(TimeSpan.FromSeconds(Time.unscaledDeltaTime));
				}
				return task.IsCompleted && Time.frameCount > startFrame;
			}
		}

		public string text
		{
			get { return isDone ? textResult : ""; }
		}

		public string error
		{
			get { return isDone ? errorResult : null; }
		}

		public override bool keepWaiting
		{
			get { return !isDone; }
		}

		public void Dispose()
		{
		}
	}
}

namespace UnityEngine.Networking
{
	// Placeholder so that `using UnityEngine.Networking;` resolves; the scripts use WWW from UnityEngine.
	internal static class NetworkingNamespace
	{
	}
}
