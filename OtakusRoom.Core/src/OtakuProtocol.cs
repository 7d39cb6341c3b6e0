/*
 * Defines the request and response shapes exchanged with the server, and the models for posts,
 * replies and history entries. It also holds a static helper that turns counts, dates, user
 * numbers and mentions into localized display text. The data classes are plain public fields with
 * no validation. A few types override equality so that one identifying number alone decides
 * equality, which governs how they behave in sets and dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Melvibex.PCLController;
using System.Text.RegularExpressions;

namespace OtakusRoom
{
	public class MuteBoardRequest
	{
		public long BoardNo;
		public int UserNo;
		public bool MuteOrUnMute;
	}

	public class ReportReplyRequest
	{
		public int UserNo;
		public int WriterNo;
		public long BoardNo;
		public long ReplyNo;
		public Guid DeviceId;
	}

	public class ReportContentRequest
	{
		public int UserNo;
		public int WriterNo;
		public long BoardNo;
		public Guid DeviceId;
	}

	public class DeleteContentRequest
	{
		public int UserNo;
		public long BoardNo;
		public Guid DeviceId;
	}

	public class DeleteReplyRequest
	{
		public int UserNo;
		public long BoardNo;
		public long ReplyNo;
		public Guid DeviceId;
	}

	public class SaveDeviceRequest
	{
		public int UserNo;
		public Guid DeviceId;
		public string AndroidId;
	}

	public class RestoreDeviceRequest
	{
		public string AndroidId;
	}

	public class RestoreDeviceResponse
	{
		public string GUID;
	}

	public class RegisterUserRequest
	{
		public int LocaleId;
		public int OSType;
		public string ModelName;
		public Guid DeviceId;
	}

	public class RegisterUserResponse
	{
		public int UserNo;
	}

	public class CheckServerRequest
	{
		public float ClientVersion;
	}

	public class CheckServer2Request
	{
		public float ClientVersion;
		public int UserNo;
	}

	/// <summary>
	/// Unlike the two earlier version-check shapes, this one carries the client version as a string
	/// instead of a float.
	/// </summary>
	public class CheckServerRequest3
	{
		public string ClientVersion;
		public int UserNo;
	}

	public class CheckServerResponse
	{
		public bool ServerDown;
		public bool LimitVersion;
		public Dictionary<string,string> NoticeText;
	}

	public class ListingRequest
	{
		public int UserNo;
		public int RoomNo;
		public int LocaleId;
		public int Key;
		public int Value;
		public long PageNo;
	}

	public class FollowListingRequest
	{
		public List<int> FollowList;
	}

	//
	// Basic OtakuMode content class.
	// Invariant: never change the POST writer's information.
	//
	public class OtakuContent
	{
		public long BoardNo;
		public DateTime CreatedDate;
		public int RoomNo;
		public int WriterNo;
		public string WriterComment;
		public int LocaleId;
		public int LikeCount;
		public int ReplyCount;
		public int ClaimCount;
		public int Score;
		public string RoomName;
		public List<string> FileNameList;
		public string MessageText;
		public ParsedLink Link;

		/// <summary>
		/// Yields a line budget for the post text: 10 when the post has neither pictures nor a
		/// link, 5 when it has either. FileNameList must be non-null; an empty list means no
		/// pictures.
		/// </summary>
		public int GetContentTextLines() {
			if (FileNameList.Count == 0) {
				if (Link != null)
					return 5;
				return 10;
			} else {
				return 5;
			}
		}

		public bool HasImage() {
			return FileNameList.Count > 0;
		}

		public bool HasLink() {
			return Link != null;
		}

		public bool HasLikeOrReply ()
		{
			return ReplyCount > 0 || LikeCount > 0;
		}
	}

	public class OtakuReply
	{
		public long BoardNo;
		public long ReplyNo;
		public DateTime CreatedDate;
		public int WriterNo;
		public string WriterComment;
		public int LocaleId;
		public int ClaimCount;
		public string FileName1;
		public string MessageText;
	}

	public class OtakuHistory
	{
		public int UserNo;
		public long HistoryNo;
		public HistoryHow How;
		public long What;
		public int Who;
		public DateTime When;
		public int Where;
		public bool CheckMark;
		public string RoomName;
		public string FileName1;
		public string SummaryText;
		public ParsedLink Link;
	}

	public class RefreshContentRequest
	{
		public long BoardNo;
		public int UserNo;
		public long HistoryNo;
	}

	public class RefreshContentResponse
	{
		public OtakuContent Content;
		public List<OtakuReply> ReplyList;
	}

	public class RefreshContentResponse2
	{
		public bool Deleted;
		public OtakuContent Content;
		public List<OtakuReply> ReplyList;
	}

	public class ReplyListRequest
	{
		public long BoardNo;
		public long PageNo;
	}

	public class HistoryListRequest
	{
		public int Key;
		public int UserNo;
		public long PageNo;
	}

	public class LastHistoryNoRequest
	{
		public int UserNo;
	}

	public class RoomInfoRequest
	{
		public long BoardNo;
	}

	public class SearchRoomRequest
	{
		public string Text;
	}

	public class SearchRoomResponse
	{
		/// <summary>
		/// Two results are equal when their RoomNo matches, whatever RoomName says, so a HashSet or
		/// Distinct keeps only the first result seen for each room number. GetHashCode is derived
		/// from RoomNo, so RoomNo must not change while an instance sits in a hashed collection.
		/// </summary>
		public override bool Equals (object obj)
		{
			var other = obj as SearchRoomResponse;
			if (other != null)
				return this.RoomNo == other.RoomNo;
			return false;
		}

		public override int GetHashCode ()
		{
			return this.RoomNo.GetHashCode ();
		}
		public string RoomName;
		public int RoomNo;
	}

	public class MakeRoomRequest
	{
		public string RoomName;
		public int UserNo;
		public Guid DeviceId;
	}

	public class MakeRoomResponse
	{
		public int RoomNo;
	}

	public class ParsedLink
	{
		public string URL;
		public string Title;
		public string Description;
		public string Image;

		/// <summary>
		/// A missing URL falls back to Title. Otherwise the URL is parsed with the Uri constructor,
		/// which accepts only absolute URIs and throws UriFormatException for anything else, and
		/// only the host part is returned.
		/// </summary>
		public string GetHostName() {
			if (URL == null)
				return Title;
			return new Uri(URL).Host;
		}
	}

	public class EditContentRequest {
		public long BoardNo;
		public int UserNo;
		public Guid DeviceId;
		public string NickName;
		public string Text;
		public string ParsedLink;
	}

	public class EditContentRequestWrapper
	{
		/// <summary>
		/// Request is a string, not an EditContentRequest, and the pictures travel beside it as raw
		/// byte arrays, one per list entry.
		/// </summary>
		public string Request;
		public List<byte[]> UploadFileList;
	}

	public class EditContentResponse
	{
		public long BoardNo;
		public ResultState ResultState;
	}

	public class MakeContentRequest
	{
		public int RoomNo;
		public int UserNo;
		public string NickName;
		public Guid DeviceId;
		public int LocaleId;
		public string Text;
		public string ParsedLink;
	}

	public class MakeContentRequestWrapper
	{
		public string Request;
		public List<byte[]> UploadFileList;
	}

	public class MakeContentResponse
	{
		public long BoardNo;
		public ResultState ResultState;
	}

	public class MakeReplyRequestWrapper
	{
		public string Request;
		public byte[] UploadFile;
	}

	public class MakeReplyRequest
	{
		public long BoardNo;
		public int BoardWriterNo;
		public List<int> RecentGroup;
		public int UserNo;
		public string NickName;
		public Guid DeviceId;
		public int LocaleId;
		public string Text;
	}

	public class MakeReplyResponse
	{
		public long ReplyNo;
		public ResultState ResultState;
	}

	public class MakeLikeRequest
	{
		public long BoardNo;
		public int UserNo;
		public int BoardWriterNo;
		public Guid DeviceId;
		public string Text;
	}

	public class SimpleResponse
	{
		public long ResultCode;
	}

	public class ChangeUserPictureRequest {
		public int UserNo;
		public Guid DeviceId;
		public byte[] UploadFile;
	}

	public class ChangeProfileTextRequest
	{
		public int UserNo;
		public Guid DeviceId;
		public string Text;
	}

	public class RegisterPushIdRequest
	{
		public int UserNo;
		public Guid DeviceId;
		public string OtakuPushId;
	}

	public class OtakuPushData
	{
		public PushTypes Type = PushTypes.Alarm;
		public Dictionary<string, string> LocalizedText;
		public Dictionary<string, string> LocalizedPictureURL;
		public Dictionary<string, string> LocalizedLinkURL;
	}

	public class OtakuPushId
	{
		public OtakuPushId()
		{
		}

		/// <summary>
		/// Copies the three fields one by one. Id is a string, so the copy shares the reference,
		/// which is fine because strings are immutable.
		/// </summary>
		public OtakuPushId(OtakuPushId copy)
		{
			this.UserNo = copy.UserNo;
			this.Type = copy.Type;
			this.Id = copy.Id;
		}

		/// <summary>
		/// Identity is UserNo alone and Type and Id are ignored, so a set or dictionary keyed by
		/// OtakuPushId holds at most one entry per user.
		/// </summary>
		public override bool Equals (object obj)
		{
			var other = obj as OtakuPushId;
			if (other != null)
				return UserNo == other.UserNo;
			return false;
		}

		public override int GetHashCode ()
		{
			return UserNo.GetHashCode ();
		}
		public int UserNo;
		public PushTypes Type;
		public string Id;
	}

	//
	// available in both iOS and Android
	//
	// static String to localized data
	public static class OtakuLocalStrings
	{
		/// <summary>
		/// Static initializers run once, in textual order, the first time the class is used. Each
		/// format is therefore looked up a single time, and a later change of device language does
		/// not reach these fields.
		/// </summary>
		static string mentionUserNameFormat = GetString ("mention_user_format");
		static string userNameFormat = GetString ("user_format");
		static string makeRoomFormat = GetString("make_format");
		static string likeCountFormat = GetString("likecount_format");
		static string replyCountFormat = GetString("replycount_format");
		static string likesCountFormat = GetString("likescount_format");
		static string repliesCountFormat = GetString("repliescount_format");
		static string daysAgoFormat = GetString ("daysago_format");
		static string hoursAgoFormat = GetString ("hoursago_format");
		static string minsAgoFormat = GetString ("minsago_format");
		static string momentsAgo = GetString ("momentsago");
		static string historyLike = GetString ("history_like");
		static string historyWrite = GetString ("history_write");
		static string historyReply = GetString ("history_reply");
		public static string WriteHelp = string.Format(GetString ("write_help_format"), GetString("enter"));

		public static string CurrentLanguage {
			get {
				var language = PCLDevice.GetLanguage ();
				// Any language other than Korean or Japanese, for example fr, is reported as en.
				// Unlike the cached formats, this is read fresh on every call.
				if (language != "ko" && language != "ja")
					language = "en";
				return language;
			}
		}

		public static string GetString(string key) {
			return PCLLocal.GetString (key);
		}

		public static string LocalizedUserName(int userNo) {
			return string.Format (userNameFormat, userNo);
		}

		public static string LocalizedDate(DateTime date) {
			// The date is compared with UtcNow, so it is expected in UTC. Each branch truncates:
			// 50 hours gives TotalDays 2.08 and shows 2 days, and 90 minutes gives TotalHours 1.5,
			// below 2, so it shows 90 minutes. Under a minute, or a date in the future, gives the
			// moments-ago text.
			var diff = DateTime.UtcNow - date;
			if (diff.TotalDays >= 2) {
				return string.Format(daysAgoFormat, (int)diff.TotalDays);
			} else if (diff.TotalHours >= 2) {
				return string.Format(hoursAgoFormat, (int)diff.TotalHours);
			} else if (diff.TotalMinutes >= 1) {
				return string.Format(minsAgoFormat, (int)diff.TotalMinutes);
			} else {
				return momentsAgo;
			}
		}

		public static string LocalizedFullDate(DateTime date) {
			try {
				// tt and h make a 12-hour clock with the current culture's AM/PM designator. Any
				// formatting exception yields the fixed fallback.
				return date.ToLocalTime ().ToString ("yyyy.MM.dd tt h:mm");
			} catch (Exception) {
				return "when?";
			}
		}

		static string LocalizedHistoryHow(HistoryHow how) {
			if (how == HistoryHow.Like)
				return historyLike;
			if (how == HistoryHow.Reply)
				return historyReply;
			// Every value other than Like and Reply, including unknown ones, reads as a write.
			return historyWrite;
		}

		public static string LocalizedHistoryWriter(int who, HistoryHow how) {
			// The user name and the action text are joined with no separator, so any spacing must
			// come from the localized strings.
			return string.Format ("{0}{1}", string.Format(userNameFormat, who), LocalizedHistoryHow (how));
		}

		static Regex mentionedUserParser = new Regex ("@\\d+( |$|\\n)");
		public static string ParseMention(string input) {
			int userNo;
			return mentionedUserParser.Replace(input, delegate(Match match) {
				// Substring(1) drops the @ but keeps the trailing space or newline. int.TryParse
				// tolerates trailing white space, and that character is appended again after
				// formatting. For @42 followed by a space, the result is the mention format for 42
				// plus the space. Numbers too large for int, and 0, leave the match unchanged.
				var string_userNo = match.Value.Substring(1);
				if (int.TryParse(string_userNo, out userNo)) {
					if (userNo <= 0)
						return match.Value;
					var user = string.Format(mentionUserNameFormat, userNo);
					if (string_userNo.EndsWith(" ")) {
						user = user + " ";
					} else if (string_userNo.EndsWith("\n")) {
						user = user + "\n";
					}
					return user;
				} else {
					return match.Value;
				}
			});
		}

		public static string LocalizedMakeRoom(string text) {
			return string.Format (makeRoomFormat, text);
		}

		public static string LocalizedLikeUserText(int like) {
			return string.Format (likeCountFormat, like);
		}

		public static string LocalizedLikeReplyText(int like, int reply) {
			// Likes come first, then two spaces, then replies, with plural formats above one. For
			// 3 likes and 1 reply the result is the plural like text, two spaces and the singular
			// reply text. With 1 like and no replies the two spaces still trail, and with both
			// counts zero the result is empty.
			string text = string.Empty;
			if (like > 0) {
				if (like > 1) {
					text += string.Format(likesCountFormat, like);
				} else {
					text += string.Format (likeCountFormat, like);	
				}
				text += "  ";
			}
			if (reply > 0) {
				if (reply > 1) {
					text += string.Format (repliesCountFormat, reply);	
				} else {
					text += string.Format (replyCountFormat, reply);	
				}
			}
			return text;
		}
	}
}
