/*
 * Loads a page in a hidden WebView and returns its HTML as a task. GetHtmlAsync starts the load
 * with a fresh TaskCompletionSource. The task completes when injected JavaScript calls back
 * through the "HTMLOUT" bridge into HtmlLoaded, which happens about one second after a page
 * finishes if no new navigation started. A load error completes the task with null.
 */
using System;
using Android.Webkit;
using Android.Views;
using Android.App;
using Android.Runtime;
using System.Threading.Tasks;

namespace OtakusRoom
{
	public class HtmlLoaderWebViewClient : WebViewClient
	{
		private WebView webView;
		private ViewGroup parent;
		/// <summary>
		/// Set when navigation starts and cleared when a page finishes or a new load begins, so the
		/// delayed extraction skips pages that are being left.
		/// </summary>
		private bool redirect = false;
		private TaskCompletionSource<string> tcs;

		public string Url
		{
			get {
				return webView.Url;
			}
		}

		public HtmlLoaderWebViewClient(ViewGroup parent)
		{
			this.parent = parent;
			webView = new WebView (Application.Context);
			webView.Visibility = ViewStates.Gone;
			webView.Settings.JavaScriptEnabled = true;
			webView.Settings.UserAgentString = "Mozilla/5.0 (Windows NT 6.1; Trident/7.0; rv:11.0) like Gecko";
			webView.AddJavascriptInterface (this, "HTMLOUT");

			webView.SetWebViewClient (this);
			parent.AddView (webView);
		}

		public override bool ShouldOverrideUrlLoading (WebView view, string url)
		{
			redirect = true;
			// Links with this prefix are not followed; the current page's HTML is extracted at
			// once instead.
			if (url.StartsWith ("otks://link.php?bn=")) {
				view.LoadUrl ("javascript:window.HTMLOUT.htmlLoaded(document.documentElement.outerHTML);");
			} else {
				view.LoadUrl (url);
			}
			return true;
		}

		public override async void OnPageFinished (WebView view, string url)
		{
			redirect = false;
			// If a redirect begins during this second, redirect becomes true and the next page's
			// OnPageFinished extracts its HTML instead.
			await Task.Delay (1000);
			if (!redirect) {
				view.LoadUrl ("javascript:window.HTMLOUT.htmlLoaded(document.documentElement.outerHTML);");
			}
		}

		public override void OnReceivedError (WebView view, [GeneratedEnum] ClientError errorCode, string description, string failingUrl)
		{
			// TrySetResult ignores later errors or callbacks once the task has completed.
			tcs.TrySetResult (null);
		}

		[Java.Interop.Export ("htmlLoaded")]
		[JavascriptInterface]
		public void HtmlLoaded (string html)
		{
			tcs.TrySetResult (html);
		}

		public Task<string> GetHtmlAsync (string url)
		{
			redirect = false;
			tcs = new TaskCompletionSource<string> ();
			webView.LoadUrl (url);
			return tcs.Task;
		}

		public void Destroy()
		{
			if (webView != null) {
				parent.RemoveView (webView);
				webView.RemoveAllViews ();
				webView.Destroy ();
				webView = null;
			}
		}
	}
}
