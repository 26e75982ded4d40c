/*
 * Drives HTTP against a local port the way a browser session would. Get, Post and Upload all go
 * through Send, which shares one cookie jar and records the final URL, content type and headers of
 * the last response. Post and Upload find the form's action and hidden fields by regex in the page
 * text. They resolve that action against Url, so a page must already have been fetched with this
 * Browser before any form on it is posted.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace Seldenex.Tests
{
	/// <summary>
	/// A browser session on a site: it keeps cookies, follows redirects and posts a page's form
	/// back with its hidden fields.
	/// </summary>
	public class Browser
	{
		private readonly string _Base;
		/// <summary>
		/// One container per Browser, so a session cookie set by one response is sent with every
		/// later request.
		/// </summary>
		private readonly CookieContainer _Cookies = new CookieContainer();
		/// <summary>
		/// URI of the last response after any redirects, which is the base that form actions are
		/// resolved against.
		/// </summary>
		public string Url;
		public string ContentType;
		public WebHeaderCollection Headers;

		public Browser(int port)
		{
			_Base = "http://localhost:" + port + "/";
		}

		public string Get(string path)
		{
			return Encoding.UTF8.GetString(Send(path, null, null));
		}

		/// <summary>
		/// Posts html's form with its hidden fields and the given name, value pairs.
		/// </summary>
		public string Post(string html, params string[] fields)
		{
			StringBuilder body = new StringBuilder();
			foreach (string[] field in Fields(html, fields))
				body.Append(HttpUtility.UrlEncode(field[0]) + "=" + HttpUtility.UrlEncode(field[1]) + "&");
			return Encoding.UTF8.GetString(Send(Action(html), "application/x-www-form-urlencoded", Encoding.UTF8.GetBytes(body.ToString())));
		}

		/// <summary>
		/// Posts html's form as multipart data with a file in fileField.
		/// </summary>
		public string Upload(string html, string fileField, string fileName, byte[] data, params string[] fields)
		{
			// A fresh GUID boundary per upload is unlikely to occur inside the file bytes.
			string boundary = "----" + Guid.NewGuid().ToString("N");
			MemoryStream body = new MemoryStream();
			Action<string> write = s => { byte[] b = Encoding.UTF8.GetBytes(s); body.Write(b, 0, b.Length); };
			foreach (string[] field in Fields(html, fields))
				write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + field[0] + "\"\r\n\r\n" + field[1] + "\r\n");
			write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + fileField + "\"; filename=\"" + fileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
			// The file bytes go in unchanged between the part headers and the closing boundary.
			body.Write(data, 0, data.Length);
			write("\r\n--" + boundary + "--\r\n");
			return Encoding.UTF8.GetString(Send(Action(html), "multipart/form-data; boundary=" + boundary, body.ToArray()));
		}

		public byte[] Send(string path, string contentType, byte[] body)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(path.StartsWith("http") ? path : _Base + path);
			request.CookieContainer = _Cookies;
			// 180000 ms, so a slow first page compile still has three minutes to answer.
			request.Timeout = 180000;
			if (body != null)
			{
				request.Method = "POST";
				request.ContentType = contentType;
				using (Stream s = request.GetRequestStream())
					s.Write(body, 0, body.Length);
			}
			// HttpWebRequest follows redirects by default and throws WebException on error
			// statuses. In either case Url and the other fields are set only when a response is
			// read here.
			using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
			{
				Url = response.ResponseUri.ToString();
				ContentType = response.ContentType;
				Headers = response.Headers;
				MemoryStream content = new MemoryStream();
				response.GetResponseStream().CopyTo(content);
				return content.ToArray();
			}
		}

		string Action(string html)
		{
			// Takes the first form's action attribute. If no form matches, the action is empty,
			// which resolves to Url itself.
			string action = HttpUtility.HtmlDecode(Regex.Match(html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
			return new Uri(new Uri(Url), action).ToString();
		}

		static System.Collections.Generic.List<string[]> Fields(string html, string[] fields)
		{
			System.Collections.Generic.List<string[]> all = new System.Collections.Generic.List<string[]>();
			// Matches hidden inputs only in the exact attribute order type, name, id, value with
			// double quotes. Inputs written any other way are not posted.
			foreach (Match m in Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
			{
				// A hidden field whose name the caller also passes is dropped, so the caller's
				// pair replaces the page's value instead of sending both.
				if (Array.IndexOf(fields, m.Groups[1].Value) < 0)
					all.Add(new string[] { m.Groups[1].Value, HttpUtility.HtmlDecode(m.Groups[2].Value) });
			}
			for (int i = 0; i < fields.Length; i += 2)
				all.Add(new string[] { fields[i], fields[i + 1] });
			return all;
		}
	}
}
