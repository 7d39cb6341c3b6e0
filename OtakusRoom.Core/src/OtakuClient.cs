/*
 * Two static helpers talk to the web. OtakuClient2.Request sends its body to
 * OtakuAddress.ServerURL and reads the JSON reply as T. It returns default(T) on a non-success
 * status, and after logging on any exception. OtakuClient.ParseLink builds a link preview from
 * HTML it is given. OtakuNaver.ParseNaverBlogLink fetches a page and passes the HTML to ParseLink;
 * it uses its own short-lived HttpClient and shares only the 30-second timeout.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using HtmlAgilityPack;
using Melvibex.PCLController;

namespace OtakusRoom
{
	// The board server's client: each request POSTs its body with the request name in a header.
	public static class OtakuClient2
	{
		public const string RequestHeader = "OtakuRequest";
		public static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(30);

		/// <summary>
		/// Created on first use by the client getter and then reused by every later Request call.
		/// </summary>
		static HttpClient _client;
		static HttpClient client
		{
			get
			{
				if (_client == null)
					_client = new HttpClient() { Timeout = RequestTimeout };
				return _client;
			}
		}

		/// <summary>
		/// Callers can't tell a failed call from a reply that deserialized to default(T); for a
		/// reference T, both come back as null.
		/// </summary>
		public static async Task<T> Request<T>(string requestName, string body, CancellationToken token)
		{
			try
			{
				var request = new HttpRequestMessage(HttpMethod.Post, OtakuAddress.ServerURL);
				request.Headers.Add(RequestHeader, requestName);
				// A null body is sent as an empty string, so the content is never null.
				request.Content = new StringContent(body ?? string.Empty, Encoding.UTF8, "text/plain");
				var response = await client.SendAsync(request, token);
				// Non-2xx statuses are not thrown; they return default(T) without being logged.
				if (!response.IsSuccessStatusCode)
					return default(T);
				var text = await response.Content.ReadAsStringAsync();
				return JsonHelper.ToJsonObject<T>(text);
			}
			catch (Exception e)
			{
				// Cancellation through token and the 30-second timeout both arrive here as
				// exceptions, so they are logged under the request name and also return
				// default(T).
				PCLLogger.WriteLog(string.Format("{0} failed: {1}", requestName, e.Message));
				return default(T);
			}
		}
	}

	public static class OtakuClient
	{
		// A link preview from a page's og: tags, else its title and description.
		public static ParsedLink ParseLink(string url, string html)
		{
			var document = new HtmlDocument();
			document.LoadHtml(html);
			// Matches a meta tag by either its property or its name attribute, so og: tags and a
			// plain name="description" are found the same way. A missing node, missing content or
			// whitespace-only content gives null; otherwise the result is the trimmed,
			// HTML-decoded content.
			string Meta(string name)
			{
				var node = document.DocumentNode.SelectSingleNode(string.Format("//meta[@property='{0}' or @name='{0}']", name));
				var value = node == null ? null : node.GetAttributeValue("content", null);
				return string.IsNullOrWhiteSpace(value) ? null : WebUtility.HtmlDecode(value.Trim());
			}
			var titleNode = document.DocumentNode.SelectSingleNode("//title");
			// og:title wins over the <title> text. With neither, or with an empty title, no
			// preview is made at all.
			var title = Meta("og:title") ?? (titleNode == null ? null : WebUtility.HtmlDecode(titleNode.InnerText.Trim()));
			if (string.IsNullOrEmpty(title))
				return null;
			// URL falls back to the url passed in and Description to the plain description meta;
			// Image stays null without og:image.
			return new ParsedLink()
			{
				URL = Meta("og:url") ?? url,
				Title = title,
				Description = Meta("og:description") ?? Meta("description"),
				Image = Meta("og:image")
			};
		}

		public static class OtakuNaver
		{
			public static async Task<ParsedLink> ParseNaverBlogLink(string url, CancellationToken token)
			{
				try
				{
					// A new client per call, disposed when done; only the timeout is shared with
					// OtakuClient2.
					using (var client = new HttpClient() { Timeout = OtakuClient2.RequestTimeout })
					{
						var response = await client.GetAsync(url, token);
						if (!response.IsSuccessStatusCode)
							return null;
						return ParseLink(url, await response.Content.ReadAsStringAsync());
					}
				}
				catch (Exception e)
				{
					// Any failure, including a timeout or cancellation, is logged by message only
					// and gives null, the same as a non-success status.
					PCLLogger.WriteLog(e.Message);
					return null;
				}
			}
		}
	}
}
