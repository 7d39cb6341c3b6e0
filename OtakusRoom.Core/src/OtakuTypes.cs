namespace OtakusRoom
{
	public enum PushTypes
	{
		Alarm,
		GCM,
		APNS
	}

	public enum HistoryHow
	{
		Like,
		Reply,
		Write
	}

	// what the server made of a write request
	public class ResultState
	{
		public bool Success;
		public bool NotProperRequest;
		public bool OutOfBalance;
		public bool FileSizeLimitExceeded;
		public bool TooManyWrite;
	}

	public static class OtakuConstant
	{
		public static readonly char[] whitespaceCharacters = { ' ', '\t', '\r', '\n', '\u00a0', '\u3000' };
		public const string NaverUrlHead = "http://search.naver.com/search.naver?";
		// hosts whose links may not be posted
		public static readonly string[] offensiveUrlWords = { "porn", "xxx", "warez", "torrent" };
	}
}
