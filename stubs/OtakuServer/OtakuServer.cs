// A stand-in for the board server the app talks to, not the real service: it keeps its state in
// memory and answers the requests OtakuController makes. The app reaches it through http_proxy, so
// it also stands in for the outside hosts: a plain translation for translate.google.com and a small
// page with og: tags, made from the URL, for any other host.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Melvibex.PCLController;
using OtakusRoom;

namespace OtakuServerStandIn
{
	public class ServerOptions
	{
		public int Port = 31253;
		public string MinimumClientVersion = "0.0";
		public bool ServerDown;
		public string Notice;
		public int MaxFileBytes = 1024 * 1024;
		public double MinSecondsBetweenWrites = 2;
	}

	// an answer without a body: the status code
	class Fail : Exception
	{
		public int Status;

		public Fail(int status)
		{
			Status = status;
		}
	}

	public partial class OtakuServer : IDisposable
	{
		public readonly ServerOptions Options;
		public int Port { get; private set; }

		static readonly string boardHost = new Uri(OtakuAddress.ServerURL).Host;
		readonly object sync = new object();
		WebApplication app;

		public OtakuServer(ServerOptions options = null)
		{
			Options = options ?? new ServerOptions();
			PCLCrypto.MakeReal(new PCLCryptoAndroid());
			Rooms[2198] = "운영자";
			Rooms[6392] = "공지사항";
		}

		public void Start()
		{
			var builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions());
			builder.WebHost.UseKestrelCore().ConfigureKestrel(kestrel => kestrel.Listen(IPAddress.Loopback, Options.Port));
			app = builder.Build();
			app.Run(Serve);
			Task.Run(() => app.StartAsync()).GetAwaiter().GetResult();
			Port = new Uri(app.Urls.First()).Port;
		}

		// until the process is asked to end (SIGTERM, Ctrl+C)
		internal void WaitForShutdown()
		{
			app.WaitForShutdown();
		}

		public void Stop()
		{
			if (app == null)
				return;
			var running = app;
			Task.Run(async () =>
			{
				await running.StopAsync();
				await running.DisposeAsync();
			}).GetAwaiter().GetResult();
			app = null;
		}

		public void Dispose()
		{
			Stop();
		}

		async Task Serve(HttpContext context)
		{
			var request = context.Request;
			var host = request.Host.Host;
			var type = "application/json; charset=utf-8";
			byte[] answer;
			try
			{
				if (host == "translate.google.com")
				{
					var translated = string.Format("[{0}] {1}", request.Query["tl"], request.Query["q"]);
					answer = Encoding.UTF8.GetBytes(JsonHelper.ToJsonString(new[] { translated }));
				}
				else if (host == boardHost || host == "127.0.0.1" || host == "localhost")
				{
					if (HttpMethods.IsGet(request.Method))
					{
						type = "image/jpeg";
						lock (sync)
						{
							answer = Picture(request.Path, request.Query["key"]);
						}
					}
					else
					{
						string body;
						using (var reader = new StreamReader(request.Body, Encoding.UTF8))
						{
							body = await reader.ReadToEndAsync();
						}
						lock (sync)
						{
							answer = Encoding.UTF8.GetBytes(JsonHelper.ToJsonString(Handle(request.Headers[OtakuClient2.RequestHeader], body)));
						}
					}
				}
				else
				{
					if (request.Path.Value.EndsWith(".png"))
					{
						// the pictures that pages name: a blank placeholder
						type = "image/png";
						answer = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");
					}
					else
					{
						if (host == "search.naver.com" && string.IsNullOrEmpty(request.Query["query"]))
							throw new Fail(404);
						type = "text/html; charset=utf-8";
						answer = Encoding.UTF8.GetBytes(Page(request));
					}
				}
			}
			catch (Fail fail)
			{
				context.Response.StatusCode = fail.Status;
				return;
			}
			context.Response.ContentType = type;
			context.Response.ContentLength = answer.Length;
			await context.Response.Body.WriteAsync(answer, 0, answer.Length);
		}

		// a page about the URL: its host and path are the title, the whole URL the description
		static string Page(HttpRequest request)
		{
			var title = WebUtility.HtmlEncode(request.Host.Host + request.Path);
			var url = WebUtility.HtmlEncode(WebUtility.UrlDecode(request.Scheme + "://" + request.Host + request.Path + request.QueryString));
			var image = WebUtility.HtmlEncode(request.Scheme + "://" + request.Host + "/og-image.png");
			return "<html><head><title>" + title + "</title>"
				+ "<meta property=\"og:title\" content=\"" + title + "\"/>"
				+ "<meta property=\"og:description\" content=\"A page at " + url + "\"/>"
				+ "<meta property=\"og:image\" content=\"" + image + "\"/>"
				+ "</head><body><h1>" + title + "</h1><p>" + url + "</p></body></html>";
		}

		byte[] Picture(string path, string key)
		{
			byte[] data = null;
			int userNo;
			BoardUser user;
			if (path == "/GetPicture.102")
				Files.TryGetValue(key ?? string.Empty, out data);
			else if (path == "/UserPicture.102" && int.TryParse(key, out userNo) && Users.TryGetValue(userNo, out user))
				data = user.Picture;
			if (data == null)
				throw new Fail(404);
			return data;
		}

		// a body is the JSON of T, or its encryption by the app's key
		static T Parse<T>(string body) where T : class
		{
			body = (body ?? string.Empty).Trim();
			if (!body.StartsWith("{") && !body.StartsWith("["))
				body = PCLHelper.Decrypt(body);
			var value = body == null ? null : JsonHelper.ToJsonObject<T>(body);
			if (value == null)
				throw new Fail(400);
			return value;
		}
	}
}
