// Stand-in for the Android host: Android.Webkit. LoadUrl fetches the page with HttpClient (the
// process's proxy settings apply), following redirects through ShouldOverrideUrlLoading, then calls
// OnPageFinished (or OnReceivedError). "javascript:window.NAME.METHOD(document.documentElement.outerHTML)"
// calls the [JavascriptInterface] method METHOD (its [Export] name or its own) of the object added as
// NAME with the page's HTML text. Callbacks run on the main loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
	[AttributeUsage(AttributeTargets.Method)]
	public class JavascriptInterfaceAttribute : Attribute { }

	public enum ClientError { Unknown = -1, HostLookup = -2, Connect = -6, Timeout = -8, UnsupportedScheme = -10 }

	public class WebSettings : Java.Lang.Object
	{
		/// <summary>
		/// This is only stored, so javascript: URLs and interface calls run here even when it is
		/// false, whereas Android, whose default is also false, runs no script then.
		/// </summary>
		public bool JavaScriptEnabled { get; set; }
		public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 6.0; StandIn) AppleWebKit/537.36 (KHTML, like Gecko) Mobile Safari/537.36";
	}

	public class WebViewClient : Java.Lang.Object
	{
		public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
		public virtual void OnPageFinished(WebView view, string url) { }
		public virtual void OnReceivedError(WebView view, [GeneratedEnum] ClientError errorCode, string description, string failingUrl) { }
	}

	public class WebView : ViewGroup
	{
		static readonly HttpClient http = new(new HttpClientHandler { AllowAutoRedirect = false });
		readonly Dictionary<string, object> scripts = new();
		WebViewClient client = new();
		string html = "";
		int load;

		public WebView(Context context) : base(context) { }
		public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public WebSettings Settings { get; } = new();
		public string Url { get; private set; }
		public void SetWebViewClient(WebViewClient client) => this.client = client ?? new WebViewClient();
		public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName) => scripts[interfaceName] = obj;
		/// <summary>
		/// Only the added interfaces are dropped, while Android's Destroy also releases the view
		/// itself.
		/// </summary>
		public void Destroy() => scripts.Clear();

		public void LoadUrl(string url)
		{
			if (url.StartsWith("javascript:")) { RunScript(url.Substring(11)); return; }
			int mine = ++load;
			Url = url;
			var loop = AndroidHost.Loop;
			loop.OperationStarted();
			Task.Run(async () =>
			{
				string current = url;
				try
				{
					for (int hop = 0; hop < 10; hop++)
					{
						if (!current.StartsWith("http://") && !current.StartsWith("https://"))
						{
							loop.Post(_ => { if (mine == load) client.OnReceivedError(this, ClientError.UnsupportedScheme, "unsupported scheme", current); }, null);
							return;
						}
						using var req = new HttpRequestMessage(HttpMethod.Get, current);
						req.Headers.TryAddWithoutValidation("User-Agent", Settings.UserAgentString);
						using var resp = await http.SendAsync(req);
						var body = await resp.Content.ReadAsStringAsync();
						if ((int)resp.StatusCode >= 300 && (int)resp.StatusCode < 400 && resp.Headers.Location != null)
						{
							var next = new System.Uri(new System.Uri(current), resp.Headers.Location).ToString();
							bool overridden = false;
							loop.Send(_ => { if (mine == load) { html = body; overridden = client.ShouldOverrideUrlLoading(this, next); } else overridden = true; }, null);
							if (overridden) return;
							current = next;
							continue;
						}
						loop.Post(_ => { if (mine == load) { Url = current; html = body; client.OnPageFinished(this, current); } }, null);
						return;
					}
					throw new HttpRequestException("too many redirects");
				}
				catch (Exception e)
				{
					var code = e is TaskCanceledException ? ClientError.Timeout : e.InnerException is System.Net.Sockets.SocketException ? ClientError.HostLookup : ClientError.Connect;
					loop.Post(_ => { if (mine == load) client.OnReceivedError(this, code, e.Message, current); }, null);
				}
				finally { loop.OperationCompleted(); }
			});
		}

		void RunScript(string script)
		{
			var m = Regex.Match(script, @"^\s*(?:window\.)?(\w+)\.(\w+)\((.*)\)\s*;?\s*$", RegexOptions.Singleline);
			if (!m.Success || !scripts.TryGetValue(m.Groups[1].Value, out var target)) return;
			var method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(x =>
				x.GetCustomAttribute<JavascriptInterfaceAttribute>() != null
				&& (x.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name ?? x.Name) == m.Groups[2].Value);
			if (method == null) return;
			var arg = m.Groups[3].Value.Trim();
			object[] args = method.GetParameters().Length == 0 ? Array.Empty<object>()
				: new object[] { arg.Length > 1 && (arg[0] == '"' || arg[0] == '\'') ? arg.Substring(1, arg.Length - 2) : html };
			AndroidHost.Post(() => method.Invoke(target, args));
		}
	}
}
