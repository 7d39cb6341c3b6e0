// The stand-in's board: users, rooms, posts, replies and alarm history in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Melvibex.PCLController;
using OtakusRoom;

namespace OtakuServerStandIn
{
	/// <summary>
	/// Answers board requests from state kept in memory. Handle picks a handler by the request
	/// name; each handler parses the body with Parse, reads or changes the user, room, post, reply
	/// and history collections, and returns a response object or throws Fail with an HTTP status.
	/// Post, reply and history numbers come from counters that only go up. A deleted post stays in
	/// Contents and is marked in DeletedBoards, so FindContent with evenDeleted still finds it
	/// while Live and the listings skip it. Pages take the number of the oldest item already seen
	/// as an exclusive bound and list newest first: 20 posts or histories, or 15 replies. Writing,
	/// editing, replying and liking call Notify to add history rows.
	/// </summary>
	public class BoardUser
	{
		public int UserNo;
		public Guid DeviceId;
		public int LocaleId;
		public int OSType;
		public string ModelName;
		public string AndroidId;
		public string PushId;
		public string ProfileText;
		public byte[] Picture;
		public DateTime LastWrite = DateTime.MinValue;
		public HashSet<long> MutedBoards = new HashSet<long>();
		public HashSet<long> LikedBoards = new HashSet<long>();
	}

	public partial class OtakuServer
	{
		const int PageSize = 20;
		const int ReplyPageSize = 15;

		public readonly Dictionary<int, BoardUser> Users = new Dictionary<int, BoardUser>();
		public readonly Dictionary<int, string> Rooms = new Dictionary<int, string>();
		public readonly List<OtakuContent> Contents = new List<OtakuContent>();
		public readonly HashSet<long> DeletedBoards = new HashSet<long>();
		public readonly List<OtakuReply> Replies = new List<OtakuReply>();
		public readonly List<OtakuHistory> Histories = new List<OtakuHistory>();
		public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
		public readonly Dictionary<string, Guid> Devices = new Dictionary<string, Guid>();

		long lastBoardNo;
		long lastReplyNo;
		long lastHistoryNo;

		object Handle(string name, string body)
		{
			switch (name)
			{
				case "CheckServer3.102":
					return CheckServer(Parse<CheckServerRequest3>(body));
				case "RegisterUser.102":
					return RegisterUser(Parse<RegisterUserRequest>(body));
				case "SaveDevice.102":
					return SaveDevice(Parse<SaveDeviceRequest>(body));
				case "RestoreDevice.102":
					return RestoreDevice(Parse<RestoreDeviceRequest>(body));
				case "RegisterPushId.102":
					var push = Parse<RegisterPushIdRequest>(body);
					GetUser(push.UserNo).PushId = push.OtakuPushId;
					return Done();
				case "LastHistoryNo.102":
					var last = Parse<LastHistoryNoRequest>(body);
					return new SimpleResponse() { ResultCode = Histories.Where(h => h.UserNo == last.UserNo).Select(h => h.HistoryNo).DefaultIfEmpty(0).Max() };
				case "Listing.102":
					return Listing(Parse<ListingRequest>(body));
				case "FollowListing.102":
					var follow = Parse<FollowListingRequest>(body).FollowList ?? new List<int>();
					return Live().Where(c => follow.Contains(c.RoomNo)).GroupBy(c => c.RoomNo).Select(g => g.Last()).OrderByDescending(c => c.BoardNo).ToList();
				case "SearchRoom.102":
					return SearchRoom(Parse<SearchRoomRequest>(body));
				case "MakeRoom.102":
					return MakeRoom(Parse<MakeRoomRequest>(body));
				case "RoomInfo.102":
					var room = FindContent(Parse<RoomInfoRequest>(body).BoardNo, true);
					return new SearchRoomResponse() { RoomNo = room.RoomNo, RoomName = room.RoomName };
				case "MakeContent.102":
					return MakeContent(Parse<MakeContentRequestWrapper>(body));
				case "EditContent.102":
					return EditContent(Parse<EditContentRequestWrapper>(body));
				case "DeleteContent.102":
					var delete = Parse<DeleteContentRequest>(body);
					if (FindContent(delete.BoardNo, false).WriterNo != delete.UserNo)
						throw new Fail(403);
					DeletedBoards.Add(delete.BoardNo);
					return Done();
				case "MakeReply.102":
					return MakeReply(Parse<MakeReplyRequestWrapper>(body));
				case "DeleteReply.102":
					return DeleteReply(Parse<DeleteReplyRequest>(body));
				case "ReplyList.102":
					var replies = Parse<ReplyListRequest>(body);
					return ReplyPage(replies.BoardNo, replies.PageNo);
				case "RefreshContent2.102":
					return RefreshContent(Parse<RefreshContentRequest>(body));
				case "MakeLike.102":
					return MakeLike(Parse<MakeLikeRequest>(body));
				case "MuteBoard.102":
					var mute = Parse<MuteBoardRequest>(body);
					if (mute.MuteOrUnMute)
						GetUser(mute.UserNo).MutedBoards.Add(mute.BoardNo);
					else
						GetUser(mute.UserNo).MutedBoards.Remove(mute.BoardNo);
					return Done();
				case "HistoryList.102":
					var history = Parse<HistoryListRequest>(body);
					return Histories.Where(h => h.UserNo == history.UserNo && h.HistoryNo < history.PageNo).OrderByDescending(h => h.HistoryNo).Take(PageSize).ToList();
				case "ReportContent.102":
					FindContent(Parse<ReportContentRequest>(body).BoardNo, true).ClaimCount++;
					return Done();
				case "ReportReply.102":
					FindReply(Parse<ReportReplyRequest>(body).ReplyNo).ClaimCount++;
					return Done();
				case "ChangeProfileText.102":
					var profile = Parse<ChangeProfileTextRequest>(body);
					GetUser(profile.UserNo).ProfileText = profile.Text;
					return Done();
				case "ChangeUserPicture.102":
					var picture = Parse<ChangeUserPictureRequest>(body);
					if (picture.UploadFile == null || picture.UploadFile.Length == 0)
						throw new Fail(400);
					if (picture.UploadFile.Length > Options.MaxFileBytes)
						throw new Fail(413);
					GetUser(picture.UserNo).Picture = picture.UploadFile;
					return Done();
			}
			throw new Fail(404);
		}

		static SimpleResponse Done()
		{
			return new SimpleResponse() { ResultCode = 1 };
		}

		BoardUser GetUser(int userNo)
		{
			BoardUser user;
			if (!Users.TryGetValue(userNo, out user))
				throw new Fail(404);
			return user;
		}

		OtakuContent FindContent(long boardNo, bool evenDeleted)
		{
			var content = Contents.Find(c => c.BoardNo == boardNo);
			if (content == null || (!evenDeleted && DeletedBoards.Contains(boardNo)))
				throw new Fail(404);
			return content;
		}

		OtakuReply FindReply(long replyNo)
		{
			return Replies.Find(r => r.ReplyNo == replyNo) ?? throw new Fail(404);
		}

		// posts not deleted, oldest first
		IEnumerable<OtakuContent> Live()
		{
			return Contents.Where(c => !DeletedBoards.Contains(c.BoardNo));
		}

		static List<OtakuContent> Page(IEnumerable<OtakuContent> list, long pageNo)
		{
			return list.Where(c => c.BoardNo < pageNo).OrderByDescending(c => c.BoardNo).Take(PageSize).ToList();
		}

		// newest first: the app reverses a page and puts older pages above
		List<OtakuReply> ReplyPage(long boardNo, long pageNo)
		{
			return Replies.Where(r => r.BoardNo == boardNo && r.ReplyNo < pageNo).OrderByDescending(r => r.ReplyNo).Take(ReplyPageSize).ToList();
		}

		static Version ToVersion(string text)
		{
			Version version;
			if (text != null && !text.Contains('.'))
				text += ".0";
			return Version.TryParse(text, out version) ? version : new Version(0, 0);
		}

		CheckServerResponse CheckServer(CheckServerRequest3 request)
		{
			return new CheckServerResponse()
			{
				ServerDown = Options.ServerDown,
				LimitVersion = ToVersion(request.ClientVersion) < ToVersion(Options.MinimumClientVersion),
				NoticeText = string.IsNullOrEmpty(Options.Notice) ? null : new[] { "en", "ko", "ja" }.ToDictionary(l => l, l => Options.Notice)
			};
		}

		RegisterUserResponse RegisterUser(RegisterUserRequest request)
		{
			var known = Users.Values.FirstOrDefault(u => u.DeviceId == request.DeviceId);
			if (known != null)
				return new RegisterUserResponse() { UserNo = known.UserNo };
			var user = new BoardUser()
			{
				UserNo = Users.Count + 1,
				DeviceId = request.DeviceId,
				LocaleId = request.LocaleId,
				OSType = request.OSType,
				ModelName = request.ModelName
			};
			Users[user.UserNo] = user;
			return new RegisterUserResponse() { UserNo = user.UserNo };
		}

		SimpleResponse SaveDevice(SaveDeviceRequest request)
		{
			if (string.IsNullOrEmpty(request.AndroidId))
				throw new Fail(400);
			var user = GetUser(request.UserNo);
			user.AndroidId = request.AndroidId;
			user.DeviceId = request.DeviceId;
			Devices[request.AndroidId] = request.DeviceId;
			return Done();
		}

		RestoreDeviceResponse RestoreDevice(RestoreDeviceRequest request)
		{
			Guid guid;
			var known = Devices.TryGetValue(request.AndroidId ?? string.Empty, out guid);
			return new RestoreDeviceResponse() { GUID = known ? PCLHelper.Encrypt(guid.ToString()) : string.Empty };
		}

		List<OtakuContent> Listing(ListingRequest request)
		{
			if (request.RoomNo > 0)
				return Page(Live().Where(c => c.RoomNo == request.RoomNo), request.PageNo);
			switch (request.Key)
			{
				case OtakuTimeLine.Korea:
				case OtakuTimeLine.Japan:
					return Page(Live().Where(c => c.LocaleId == request.LocaleId), request.PageNo);
				case OtakuTimeLine.World:
					return Page(Live(), request.PageNo);
				case OtakuTimeLine.Room:
					return Live().GroupBy(c => c.RoomNo).Where(g => g.Key < request.PageNo).OrderByDescending(g => g.Key).Take(PageSize).Select(g => g.Last()).ToList();
				case OtakuTimeLine.Hit:
					return Page(Live().Where(c => c.HasLikeOrReply()), request.PageNo);
				case OtakuTimeLine.User:
					return Page(Live().Where(c => c.WriterNo == request.UserNo), request.PageNo);
			}
			throw new Fail(400);
		}

		List<SearchRoomResponse> SearchRoom(SearchRoomRequest request)
		{
			if (string.IsNullOrEmpty(request.Text))
				throw new Fail(400);
			return Rooms.Where(r => r.Value.IndexOf(request.Text, StringComparison.OrdinalIgnoreCase) >= 0).OrderBy(r => r.Key)
				.Select(r => new SearchRoomResponse() { RoomNo = r.Key, RoomName = r.Value }).ToList();
		}

		MakeRoomResponse MakeRoom(MakeRoomRequest request)
		{
			var name = (request.RoomName ?? string.Empty).Trim();
			if (name.Length == 0)
				throw new Fail(400);
			var roomNo = Rooms.Where(r => r.Value == name).Select(r => r.Key).FirstOrDefault();
			if (roomNo == 0)
			{
				roomNo = Rooms.Keys.Max() + 1;
				Rooms[roomNo] = name;
			}
			return new MakeRoomResponse() { RoomNo = roomNo };
		}

		ResultState Check(bool empty, List<byte[]> files, BoardUser throttled)
		{
			var state = new ResultState();
			if (empty || files.Contains(null))
				state.NotProperRequest = true;
			else if (files.Any(f => f.Length > Options.MaxFileBytes))
				state.FileSizeLimitExceeded = true;
			else if (throttled != null && (DateTime.UtcNow - throttled.LastWrite).TotalSeconds < Options.MinSecondsBetweenWrites)
				state.TooManyWrite = true;
			else
				state.Success = true;
			return state;
		}

		List<string> SaveFiles(List<byte[]> files)
		{
			var names = new List<string>();
			foreach (var file in files)
			{
				var name = Guid.NewGuid().ToString("N") + ".jpg";
				Files[name] = file;
				names.Add(name);
			}
			return names;
		}

		static ParsedLink ToLink(string json)
		{
			return string.IsNullOrEmpty(json) ? null : JsonHelper.ToJsonObject<ParsedLink>(json);
		}

		// the users a text mentions as "@123"
		static IEnumerable<int> Mentioned(string text)
		{
			return Regex.Matches(text ?? string.Empty, "@(\\d+)(?= |$|\\n)").Select(m => int.TryParse(m.Groups[1].Value, out var no) ? no : 0);
		}

		// one alarm row for each user named, but not for the actor, users unknown or users who muted the post
		void Notify(IEnumerable<int> userNos, int who, OtakuContent content, HistoryHow how, string text, string fileName)
		{
			BoardUser user;
			foreach (var userNo in userNos.Distinct())
			{
				if (userNo == who || !Users.TryGetValue(userNo, out user) || user.MutedBoards.Contains(content.BoardNo))
					continue;
				Histories.Add(new OtakuHistory()
				{
					UserNo = userNo,
					HistoryNo = ++lastHistoryNo,
					How = how,
					What = content.BoardNo,
					Who = who,
					When = DateTime.UtcNow,
					Where = content.RoomNo,
					CheckMark = true,
					RoomName = content.RoomName,
					FileName1 = fileName,
					SummaryText = text.Length > 100 ? text.Substring(0, 100) : text,
					Link = how == HistoryHow.Reply ? null : content.Link
				});
			}
		}

		MakeContentResponse MakeContent(MakeContentRequestWrapper wrapper)
		{
			var request = Parse<MakeContentRequest>(wrapper.Request);
			var user = GetUser(request.UserNo);
			var files = wrapper.UploadFileList ?? new List<byte[]>();
			var state = Check((string.IsNullOrWhiteSpace(request.Text) && files.Count == 0) || !Rooms.ContainsKey(request.RoomNo), files, user);
			if (!state.Success)
				return new MakeContentResponse() { ResultState = state };
			var content = new OtakuContent()
			{
				BoardNo = ++lastBoardNo,
				CreatedDate = DateTime.UtcNow,
				RoomNo = request.RoomNo,
				RoomName = Rooms[request.RoomNo],
				WriterNo = user.UserNo,
				WriterComment = string.IsNullOrEmpty(request.NickName) ? user.ProfileText ?? string.Empty : request.NickName,
				LocaleId = request.LocaleId,
				FileNameList = SaveFiles(files),
				MessageText = request.Text ?? string.Empty,
				Link = ToLink(request.ParsedLink)
			};
			Contents.Add(content);
			user.LastWrite = content.CreatedDate;
			Notify(Mentioned(content.MessageText), user.UserNo, content, HistoryHow.Write, content.MessageText, content.FileNameList.FirstOrDefault());
			return new MakeContentResponse() { BoardNo = content.BoardNo, ResultState = state };
		}

		EditContentResponse EditContent(EditContentRequestWrapper wrapper)
		{
			var request = Parse<EditContentRequest>(wrapper.Request);
			var content = FindContent(request.BoardNo, false);
			if (content.WriterNo != request.UserNo)
				throw new Fail(403);
			var files = wrapper.UploadFileList ?? new List<byte[]>();
			var state = Check(string.IsNullOrWhiteSpace(request.Text) && files.Count == 0 && content.FileNameList.Count == 0, files, null);
			if (state.Success)
			{
				var newlyMentioned = Mentioned(request.Text).Except(Mentioned(content.MessageText)).ToList();
				content.MessageText = request.Text ?? string.Empty;
				content.Link = ToLink(request.ParsedLink);
				if (files.Count > 0)
					content.FileNameList = SaveFiles(files);
				Notify(newlyMentioned, content.WriterNo, content, HistoryHow.Write, content.MessageText, content.FileNameList.FirstOrDefault());
			}
			return new EditContentResponse() { BoardNo = content.BoardNo, ResultState = state };
		}

		MakeReplyResponse MakeReply(MakeReplyRequestWrapper wrapper)
		{
			var request = Parse<MakeReplyRequest>(wrapper.Request);
			var user = GetUser(request.UserNo);
			var content = FindContent(request.BoardNo, false);
			var files = wrapper.UploadFile == null ? new List<byte[]>() : new List<byte[]>() { wrapper.UploadFile };
			var state = Check(string.IsNullOrWhiteSpace(request.Text) && files.Count == 0, files, null);
			if (!state.Success)
				return new MakeReplyResponse() { ResultState = state };
			var reply = new OtakuReply()
			{
				BoardNo = content.BoardNo,
				ReplyNo = ++lastReplyNo,
				CreatedDate = DateTime.UtcNow,
				WriterNo = user.UserNo,
				WriterComment = string.IsNullOrEmpty(request.NickName) ? user.ProfileText ?? string.Empty : request.NickName,
				LocaleId = request.LocaleId,
				FileName1 = SaveFiles(files).FirstOrDefault(),
				MessageText = request.Text ?? string.Empty
			};
			Replies.Add(reply);
			content.ReplyCount++;
			var told = new[] { content.WriterNo }.Concat(request.RecentGroup ?? new List<int>()).Concat(Mentioned(reply.MessageText));
			Notify(told, user.UserNo, content, HistoryHow.Reply, reply.MessageText, reply.FileName1);
			return new MakeReplyResponse() { ReplyNo = reply.ReplyNo, ResultState = state };
		}

		// by the reply's writer or the post's writer
		SimpleResponse DeleteReply(DeleteReplyRequest request)
		{
			var reply = FindReply(request.ReplyNo);
			var content = FindContent(reply.BoardNo, true);
			if (request.UserNo != reply.WriterNo && request.UserNo != content.WriterNo)
				throw new Fail(403);
			Replies.Remove(reply);
			content.ReplyCount--;
			return Done();
		}

		RefreshContentResponse2 RefreshContent(RefreshContentRequest request)
		{
			var content = FindContent(request.BoardNo, true);
			var history = Histories.Find(h => h.HistoryNo == request.HistoryNo && (request.UserNo == 0 || h.UserNo == request.UserNo));
			if (history != null)
				history.CheckMark = false;
			var deleted = DeletedBoards.Contains(content.BoardNo);
			return new RefreshContentResponse2()
			{
				Deleted = deleted,
				Content = content,
				ReplyList = deleted ? new List<OtakuReply>() : ReplyPage(content.BoardNo, long.MaxValue)
			};
		}

		// once per user and post: a second like changes nothing and answers ResultCode 0
		SimpleResponse MakeLike(MakeLikeRequest request)
		{
			var content = FindContent(request.BoardNo, false);
			var user = GetUser(request.UserNo);
			if (!user.LikedBoards.Add(content.BoardNo))
				return new SimpleResponse() { ResultCode = 0 };
			content.LikeCount++;
			Notify(new[] { content.WriterNo }, user.UserNo, content, HistoryHow.Like, content.MessageText, content.FileNameList.FirstOrDefault());
			return Done();
		}
	}
}
