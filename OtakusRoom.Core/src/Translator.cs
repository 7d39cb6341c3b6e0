/*
 * Translates text line by line through an HTTP translation service, and toggles between original
 * and translation on repeated calls. Every call shares one lazily created HttpClient and a target
 * language read once from the device. Three static tables remember translations in both directions
 * and the texts whose reply could not be parsed.
 */
using System;
using System.Text;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Melvibex.PCLController;

namespace OtakusRoom
{
	public static class Translator
	{
		static HttpClient _client;
		static HttpClient client {
			get {
				if (_client == null) {
					_client = new HttpClient();
					_client.DefaultRequestHeaders.TryAddWithoutValidation ("User-Agent", "Mozilla/5.0");
					_client.DefaultRequestHeaders.TryAddWithoutValidation ("Accept-Charset", "UTF-8");
				}
				return _client;
			}
		}
		
		static string _target = null;
		static string target {
			get {
				// The two script-tagged Chinese codes are rewritten to region codes; every other
				// value passes through unchanged.
				if (_target == null) {
					_target = PCLDevice.GetLanguage ();
					if (_target == "zh-Hans") _target = "zh-CN";
					else if (_target == "zh-Hant") _target = "zh-TW";
				}
				return _target;
			}
		}
		
		static Dictionary<string, string> table = new Dictionary<string, string>();
		static Dictionary<string, string> reverseTable = new Dictionary<string, string>();
		static Dictionary<string, bool> failedTable = new Dictionary<string, bool>();

		public static async Task<string> ToggleTranslate (string text, CancellationToken token)
		{
			// The reverse table is checked first, so passing a stored translation returns its
			// original. A stored original returns its translation, and a text that failed before
			// is returned unchanged without another request.
			if (reverseTable.ContainsKey (text)) {
				text = reverseTable [text];
			} else if (table.ContainsKey (text)) {
				text = table [text];
			} else if (!failedTable.ContainsKey (text)) {
				// should always wait queued task.
				if (token.WaitHandle.WaitOne (0))
					throw new TaskCanceledException ();
				
				// Each line is requested separately and the results are rejoined with newlines, so
				// three input lines cost three requests. A non-success status throws from
				// EnsureSuccessStatusCode and is not recorded as a failure.
				var lines = text.Split ('\n');
				StringBuilder builder = new StringBuilder ();
				string separator = string.Empty;
				foreach (var toTranslate in lines) {
					if (token.WaitHandle.WaitOne (0))
						throw new TaskCanceledException ();
					var url = "http://translate.google.com/translate_a/t?scl=auto&sc=2&ie=UTF-8&oe=UTF-8&prev=conf" + "&q=" + Uri.EscapeDataString (toTranslate) + "&tl=" + target;
					using var req = new HttpRequestMessage (HttpMethod.Get, url);
					using var response = await client.SendAsync (req, token);
					response.EnsureSuccessStatusCode ();
					var translated = await response.Content.ReadAsStringAsync ();

					// Some symbols are translated into HTML values. Restore them.
					translated = System.Net.WebUtility.HtmlDecode (translated);

					if (token.WaitHandle.WaitOne (0))
						throw new TaskCanceledException ();
					builder.Append (separator);
					separator = "\n";
					try {
						var json = JToken.Parse (translated);
						// Flattens up to three levels of nested arrays, appending every string
						// leaf in order. A root that is not an array adds nothing for that line.
						if (json is JArray) {
							var jarray = json as JArray;
							foreach (JToken inner in jarray) {
								if (inner is JArray) {
									var jarray2 = inner as JArray;
									foreach (JToken inner2 in jarray2) {
										if (inner2 is JArray) {
											var jarray3 = inner2 as JArray;
											foreach (JToken inner3 in jarray3) {
												builder.Append (inner3.ToObject<string> ());
											}
										} else {
											builder.Append (inner2.ToObject<string> ());
										}
									}
								} else {
									builder.Append (inner.ToObject<string> ());
								}
							}
						}
					} catch (Exception e) when (e is InvalidOperationException || e is Newtonsoft.Json.JsonException) {
						// Translation attempt has failed: the text stays as it is.
						lock (failedTable) {
							failedTable [text] = true;
						}
						return text;
					}
				}
				// Both directions are stored, so the next call with either text toggles without a
				// request.
				lock (table) {
					table [text] = builder.ToString ();
				}
				lock (reverseTable) {
					reverseTable [builder.ToString ()] = text;
				}
				text = builder.ToString ();
			}
			return text;
		}
	}
}
