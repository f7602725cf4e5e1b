// Stand-in for the Unity engine: WWW, a download (real HTTP GET through HttpClient, which honours HTTP_PROXY, or a file:// read).
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		private static readonly HttpClient sClient = new HttpClient();
		private static int sLoading;

		/// <summary>True while a download is in flight.</summary>
		internal static bool Loading
		{
			get { return Volatile.Read(ref sLoading) > 0; }
		}

		private readonly CancellationTokenSource mCancel = new CancellationTokenSource();
		private readonly Task mTask;
		private byte[] mBytes;
		private string mError;
		private bool mAborted;

		public WWW(string url)
		{
			this.url = url;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				mTask = Task.Run(() => ReadFile(url.Substring("file://".Length)));
			}
			else
			{
				mTask = Get(url);
			}
		}

		public string url { get; private set; }

		/// <summary>True once the answer is in. A download disposed before its answer never completes.</summary>
		public bool isDone
		{
			get { return mTask.IsCompleted && !mAborted; }
		}

		public byte[] bytes
		{
			get { return isDone ? mBytes ?? new byte[0] : new byte[0]; }
		}

		/// <summary>The body as UTF-8 text (a byte order mark skipped).</summary>
		public string text
		{
			get
			{
				byte[] data = bytes;
				int start = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, start, data.Length - start);
			}
		}

		/// <summary>Null on success; the failure or the non-2xx status otherwise.</summary>
		public string error
		{
			get { return isDone ? mError : null; }
		}

		private void ReadFile(string path)
		{
			try
			{
				mBytes = File.ReadAllBytes(path);
			}
			catch (Exception e)
			{
				mError = e.Message;
			}
		}

		private async Task Get(string address)
		{
			Interlocked.Increment(ref sLoading);
			try
			{
				using (HttpResponseMessage response = await sClient.GetAsync(address, mCancel.Token).ConfigureAwait(false))
				{
					mBytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode)
					{
						mError = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				mError = e.Message;
			}
			finally
			{
				Interlocked.Decrement(ref sLoading);
			}
		}

		public void Dispose()
		{
			if (!mTask.IsCompleted)
			{
				mAborted = true;
				mCancel.Cancel();
			}
		}

		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}

		public static string UnEscapeURL(string s)
		{
			return WebUtility.UrlDecode(s);
		}
	}
}
