using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Web;

namespace OtakusRoom
{
	public static class OtakuHelper
	{
		// true when the text already holds "@userNo" as a whole mention
		public static bool CheckMentionedUser(string text, int userNo)
		{
			return Regex.IsMatch(text, "@" + userNo + "( |$|\\n)");
		}

		public static NameValueCollection ParseQueryString(this Uri uri)
		{
			return HttpUtility.ParseQueryString(uri.Query);
		}
	}
}
