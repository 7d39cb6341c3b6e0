/*
 * Part of OtakuController used when writing a post. It reads the clock, records the last write
 * time, and rejects text whose links point at listed hosts. It also builds the JSON link preview
 * that goes with a post.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Melvibex.PCLController;

namespace OtakusRoom
{
	public partial class OtakuController
	{
		public static DateTime GetUtcNow()
		{
			return DateTime.UtcNow;
		}

		void SaveCurrentWriteTime(DateTime now)
		{
			lastWriteTime = now;
		}

		public bool HasOffensiveUrl(string text)
		{
			foreach (var word in text.Split(OtakuConstant.whitespaceCharacters, StringSplitOptions.RemoveEmptyEntries))
			{
				Uri uri;
				if (Uri.TryCreate(word, UriKind.Absolute, out uri) && uri.Host.Length > 0
					&& OtakuConstant.offensiveUrlWords.Any(bad => uri.Host.ToLowerInvariant().Contains(bad)))
					return true;
			}
			return false;
		}

		// the preview of the first link line as the JSON of a ParsedLink, or null
		async Task<string> MakeParsedLink(string text, ParsedLink naverLink)
		{
			// A blog preview that was already fetched is used as it is, with no page load.
			if (naverLink != null)
				return JsonHelper.ToJsonString(naverLink);
			foreach (var line in text.Split(Environment.NewLine.ToCharArray()))
			{
				var url = line.Trim(OtakuConstant.whitespaceCharacters);
				if (!url.StartsWith("http://") && !url.StartsWith("https://"))
					continue;
				var page = await device.LoadHtmlAsync(url);
				// page is used as a pair: index 0 is the final URL, which falls back to the line's
				// url, and index 1 is the HTML.
				var link = page == null ? null : OtakuClient.ParseLink(page[0] ?? url, page[1]);
				return link == null ? null : JsonHelper.ToJsonString(link);
			}
			return null;
		}
	}
}
