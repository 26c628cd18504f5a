// Stand-in for UnityEngine's WWW and WWWForm: a real HTTP request through .NET's HttpClient, which
// honours the standard http_proxy setting (or HttpClient.DefaultProxy). Also UnityScript's parseInt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value)))); } }
		public Hashtable headers { get { return new Hashtable { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
	}

	public class WWW
	{
		Task request;
		string body = string.Empty, failure;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData, Hashtable headers)
		{
			var message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null) message.Content = new ByteArrayContent(postData);
			if (headers != null)
				foreach (DictionaryEntry h in headers)
					if (!message.Headers.TryAddWithoutValidation((string)h.Key, (string)h.Value))
						message.Content?.Headers.TryAddWithoutValidation((string)h.Key, (string)h.Value);
			request = Send(message);
		}

		async Task Send(HttpRequestMessage message)
		{
			using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
				try
				{
					var response = await client.SendAsync(message);
					body = await response.Content.ReadAsStringAsync();
					if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				catch (Exception e) { failure = e.Message; }
		}

		internal void Wait() { request.Wait(); }
		/// <summary>
		/// Reading text or error here blocks until the request ends, whereas in Unity one yields
		/// the WWW or checks isDone first.
		/// </summary>
		public string text { get { Wait(); return body; } }
		public string error { get { Wait(); return failure; } }
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}
}

namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		public static int parseInt(string s) { return int.Parse(s); }
	}
}
