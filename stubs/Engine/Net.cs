// Stand-in for the engine's WWW (UnityEngine), not the real engine: a blocking HttpClient call sent to the
// server named by env GAME_SERVER (path and query kept); without it the request fails as offline.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
	}

	public sealed class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		public string text { get; private set; } = "";
		public string error { get; private set; }
		/// <summary>
		/// This is always true because the request finished inside the constructor, which blocks;
		/// Unity's WWW runs in the background and is done later.
		/// </summary>
		public bool isDone => true;

		public WWW(string url) : this(url, (HttpContent)null) { }
		public WWW(string url, WWWForm form) : this(url, new FormUrlEncodedContent(form.fields)) { }

		WWW(string url, HttpContent content)
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER");
			if (string.IsNullOrEmpty(server)) { error = "offline"; return; }
			try
			{
				string target = server.TrimEnd('/') + new Uri(url).PathAndQuery;
				var request = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, target) { Content = content };
				using var response = client.Send(request);
				text = response.Content.ReadAsStringAsync().Result;
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e) { error = e.InnerException?.Message ?? e.Message; }
		}

		public static string EscapeURL(string s) => HttpUtility.UrlEncode(s);
		public static string UnEscapeURL(string s) => HttpUtility.UrlDecode(s);
	}
}
