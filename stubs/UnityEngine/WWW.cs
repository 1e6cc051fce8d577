// Stand-in for Unity's engine: WWW (GET, form POST, file:// reads) through one shared HttpClient, which takes its proxy from http_proxy; completes asynchronously.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task task;
		byte[] data = new byte[0];
		string err;
		readonly string url;

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			task = Fetch(form);
		}

		async Task Fetch(WWWForm form)
		{
			try
			{
				if (url.StartsWith("file://"))
				{
					// Unity also reads "file:///" + an absolute path ("file:////tmp/a"), which Uri takes as a share.
					data = await File.ReadAllBytesAsync(new Uri("file:///" + url.Substring(7).TrimStart('/')).LocalPath);
					return;
				}
				HttpResponseMessage res = form == null
					? await client.GetAsync(url)
					: await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
				data = await res.Content.ReadAsByteArrayAsync();
				if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
			}
			catch (Exception e)
			{
				err = e.GetBaseException().Message;
			}
		}

		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return isDone ? err : null; } }
		public byte[] bytes { get { return isDone ? data : new byte[0]; } }
		public string text { get { return isDone ? Encoding.UTF8.GetString(data) : ""; } }

		// Waits for the answer; the player loop does this before resuming a coroutine that yields this
		// request, so a run of simulated time does not outrun the network.
		internal void Wait() { try { task.Wait(TimeSpan.FromSeconds(30)); } catch (Exception) { } }
	}
}
