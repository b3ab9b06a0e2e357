// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm over real HTTP (HttpClient), answered asynchronously.
using System;
using System.Collections;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly StringBuilder body = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (body.Length > 0) body.Append('&');
			body.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value));
		}

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public byte[] data { get { return Encoding.UTF8.GetBytes(body.ToString()); } }

		public Hashtable headers { get { return new Hashtable { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
	}

	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		volatile bool done;
		string _error, _text;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		// A GET without post data, else a POST of the bytes.
		public WWW(string url, byte[] postData, Hashtable headers)
		{
			HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null) req.Content = new ByteArrayContent(postData);
			if (headers != null)
				foreach (DictionaryEntry h in headers)
				{
					string k = h.Key.ToString(), v = h.Value.ToString();
					if (k.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && req.Content != null)
						req.Content.Headers.TryAddWithoutValidation(k, v);
					else
						req.Headers.TryAddWithoutValidation(k, v);
				}
			Task.Run(() => Send(req));
		}

		async Task Send(HttpRequestMessage req)
		{
			try
			{
				HttpResponseMessage res = await client.SendAsync(req);
				_text = await res.Content.ReadAsStringAsync();
				if (!res.IsSuccessStatusCode) _error = (int)res.StatusCode + " " + res.ReasonPhrase;
			}
			catch (Exception e)
			{
				_error = e.Message;
				_text = "";
			}
			done = true;
		}

		public bool isDone { get { return done; } }
		public string error { get { return done ? _error : null; } }
		public string text { get { return done ? _text : ""; } }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}
}
