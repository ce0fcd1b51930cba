// Stand-in for UnityEngine.WWW: a real HTTP request (POST when there is post data) run on a background task; loopback addresses only.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		internal Task m_Task;
		internal volatile bool m_Visible;   // set by the host between frames, so runs are deterministic
		byte[] m_Bytes;
		string m_Error;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Task = Task.Run(() => Fetch(url, postData, headers));
			Engine.requests.Add(this);
		}

		async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try {
				Uri uri = new Uri(url);
				IPAddress ip;
				bool loopback = uri.IsLoopback || (IPAddress.TryParse(uri.Host, out ip) && IPAddress.IsLoopback(ip));
				if (!loopback) { m_Error = "Blocked: the stand-in only connects to loopback addresses (" + uri.Host + ")"; return; }
				HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri);
				if (postData != null) {
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (KeyValuePair<string, string> h in headers) {
						if (req.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase)) {
							req.Content.Headers.Remove(h.Key);
							req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						} else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				using (HttpResponseMessage res = await s_Client.SendAsync(req).ConfigureAwait(false)) {
					m_Bytes = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!res.IsSuccessStatusCode) m_Error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			} catch (Exception e) {
				m_Error = e is TaskCanceledException ? "Request timeout" : e.Message;
			}
		}

		/// <summary>
		/// isDone turns true only when the host sets m_Visible between frames, not when the request
		/// ends; in Unity it is true as soon as the download finishes.
		/// </summary>
		public bool isDone { get { return m_Visible; } }
		public string error { get { return m_Visible ? m_Error : null; } }
		byte[] bytes { get { return m_Visible && m_Bytes != null ? m_Bytes : new byte[0]; } }
		public string text {
			get {
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		public Texture2D texture {
			get {
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(bytes);
				return t;
			}
		}
		/// <summary>
		/// Dispose does nothing, so a request still running carries on, while Unity's Dispose
		/// aborts a download in progress.
		/// </summary>
		public void Dispose() { }
	}
}
