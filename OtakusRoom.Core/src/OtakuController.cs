/*
 * Acts as the app-side client for a community board service: it builds request objects, serializes
 * them to JSON (encrypting those that carry the user number and device id), sends them through
 * OtakuClient2 and turns failures into localized dialogs shown through the platform device object.
 * Identity state (device Guid, user number, push id, nickname) is cached in fields and persisted
 * through PCLHelper, some of it in backup storage. Static lists of reported, deleted, followed,
 * liked and muted items are loaded lazily once per process, shared by all instances and used to
 * filter every listing the server returns. Loading must run first at startup; it checks the
 * server, registers the user and push id when needed and fetches the alarm counter.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Threading;

using HtmlAgilityPack;
using Newtonsoft.Json;

using Melvibex.PCLController;

namespace OtakusRoom
{
	public partial class OtakuController
	{
		#region INIT

		/// <summary>
		/// Platform services for dialogs, keyboard, toasts, browsing and device ids; set to null by
		/// Stop, after which any method that reaches it throws.
		/// </summary>
		private IPCLController device;

		#region CONSTRUCTOR

		public OtakuController(IPCLController androidOrIOS)
		{
			// The special-character array is built once here so HasSpecialCharacters can reuse it
			// on every search.
			specialCharactersArray = specialCharacters.ToCharArray();
			device = androidOrIOS;
		}

		#endregion

		#region REQUEST

		/// <summary>
		/// A non-null response counts as success; on null it shows the generic request error and
		/// waits for the user to close it before returning false.
		/// </summary>
		async Task<bool> SimpleRequest(string requestName, string requestBody)
		{
			var response = await OtakuClient2.Request<SimpleResponse>(requestName, requestBody, CancellationToken.None);

			if (response != null)
			{
				return true;
			}
			else
			{
				string message = GetLocalString("error_request");
				await device.ShowMessageBox(message, DialogButtons.Ok);

				return false;
			}
		}

		/// <summary>
		/// Unlike SimpleRequest this shows nothing on failure; callers check for null themselves
		/// and pick their own message.
		/// </summary>
		async Task<T> Request<T>(string requestName, string requestBody)
		{
			return await OtakuClient2.Request<T>(requestName, requestBody, CancellationToken.None);
		}

		#endregion

		public void Stop()
		{
			device = null;
		}

		#endregion

		#region LOCALIZATION

		string GetLocalString(string key)
		{
			return OtakuLocalStrings.GetString(key);
		}

		public Task<DialogResult> ShowLocalizedMessageBox(string key, DialogButtons buttons = DialogButtons.Ok)
		{
			return device.ShowMessageBox(GetLocalString(key), buttons);
		}

		#endregion

		#region SAVED ID

		Guid _guid;
		int _userNo;

		/// <summary>
		/// Guid.Empty is the "not loaded" marker, so the first call reads or creates the stored id
		/// and later calls return the cached value.
		/// </summary>
		public Guid GetSavedDeviceId()
		{
			if (_guid == Guid.Empty)
			{
				_guid = LoadOrCreateGuid();
			}

			return _guid;
		}

		/// <summary>
		/// Only a nonzero number is cached, so while unregistered each call reads storage again;
		/// that lets Loading see the number RegisterUser just saved.
		/// </summary>
		public int GetSavedUserNo()
		{
			if (_userNo == 0)
			{
				_userNo = Load<int>("OtakuKeyNamesUserNo");
			}

			return _userNo;
		}

		/// <summary>
		/// Empty string when no push id has been registered or CheckVersion has cleared it; Loading
		/// compares against this value.
		/// </summary>
		public string GetSavedPushId()
		{
			return Load<string>("SavedPushId", string.Empty);
		}

		/// <summary>
		/// Nickname lives in backup storage, not the plain key store used by Load and Save.
		/// </summary>
		public string GetSavedNickName()
		{
			return PCLHelper.LoadFromBackup("OtakuKeyNamesNickName");
		}

		void SaveNickName(string value)
		{
			PCLHelper.SaveToBackup("OtakuKeyNamesNickName", value);
		}

		#endregion

		#region REPORTLIST

		/// <summary>
		/// Backing field for the lazily loaded list of writer numbers whose replies the user
		/// reported; static, so all controllers share it.
		/// </summary>
		static List<int> _reportedReplyUserList;
		/// <summary>
		/// Loaded from JSON on first access; missing or empty text gives an empty list. Later
		/// changes are written back by the Report and Reset methods.
		/// </summary>
		static List<int> reportedReplyUserList
		{
			get
			{
				if (_reportedReplyUserList == null)
				{
					string text = PCLHelper.Load("ReportedReplyUserList");

					if (string.IsNullOrEmpty(text))
					{
						_reportedReplyUserList = new List<int>();
					}
					else
					{
						_reportedReplyUserList = JsonHelper.ToJsonObject<List<int>>(text);
					}
				}

				return _reportedReplyUserList;
			}
		}

		/// <summary>
		/// Backing field for writer numbers reported through posts; shared by all instances.
		/// </summary>
		static List<int> _reportedUserList;
		/// <summary>
		/// Same lazy load as the reply-user list, under the ReportedUserList key.
		/// </summary>
		static List<int> reportedUserList
		{
			get
			{
				if (_reportedUserList == null)
				{
					string text = PCLHelper.Load("ReportedUserList");

					if (string.IsNullOrEmpty(text))
					{
						_reportedUserList = new List<int>();
					}
					else
					{
						_reportedUserList = JsonHelper.ToJsonObject<List<int>>(text);
					}
				}

				return _reportedUserList;
			}
		}

		/// <summary>
		/// Backing field for reported post (board) numbers.
		/// </summary>
		static List<long> _reportedPostList;
		/// <summary>
		/// Same lazy load, holding long board numbers.
		/// </summary>
		static List<long> reportedPostList
		{
			get
			{
				if (_reportedPostList == null)
				{
					string text = PCLHelper.Load("ReportedPostList");

					if (string.IsNullOrEmpty(text))
					{
						_reportedPostList = new List<long>();
					}
					else
					{
						_reportedPostList = JsonHelper.ToJsonObject<List<long>>(text);
					}
				}

				return _reportedPostList;
			}
		}

		/// <summary>
		/// Backing field for reported reply numbers.
		/// </summary>
		static List<long> _reportedReplyList;
		/// <summary>
		/// Same lazy load, holding long reply numbers.
		/// </summary>
		static List<long> reportedReplyList
		{
			get
			{
				if (_reportedReplyList == null)
				{
					string text = PCLHelper.Load("ReportedReplyList");

					if (string.IsNullOrEmpty(text))
					{
						_reportedReplyList = new List<long>();
					}
					else
					{
						_reportedReplyList = JsonHelper.ToJsonObject<List<long>>(text);
					}
				}

				return _reportedReplyList;
			}
		}

		/// <summary>
		/// Sends an encrypted reply report; the response is not checked, so failures leave no trace
		/// beyond the local list.
		/// </summary>
		async Task ReportReplyContent(OtakuReply reply)
		{
			var requestBody = new ReportReplyRequest()
			{
				WriterNo = reply.WriterNo,
				UserNo = GetSavedUserNo(),
				DeviceId = GetSavedDeviceId(),

				BoardNo = reply.BoardNo,
				ReplyNo = reply.ReplyNo,
			};

			// Encrypted because the body carries the user number and device id.
			var text = this.MakeRequestText(requestBody, true);

			await OtakuClient2.Request<SimpleResponse>("ReportReply.102", text, CancellationToken.None);
		}

		/// <summary>
		/// Sends an encrypted post report; the response is ignored, as in ReportReplyContent.
		/// </summary>
		async Task ReportContent(OtakuContent content)
		{
			var requestBody = new ReportContentRequest()
			{
				WriterNo = content.WriterNo,
				UserNo = GetSavedUserNo(),
				DeviceId = GetSavedDeviceId(),

				BoardNo = content.BoardNo,
			};

			var text = this.MakeRequestText(requestBody, true);

			await OtakuClient2.Request<SimpleResponse>("ReportContent.102", text, CancellationToken.None);
		}

		/// <summary>
		/// Ignores the user's own replies and writers already listed. The writer is added and
		/// persisted before the request, so their replies are hidden locally even if the request
		/// fails.
		/// </summary>
		public async Task ReportReplyUser(OtakuReply reply)
		{
			if (reply.WriterNo == GetSavedUserNo())
			{
				return;
			}

			if (reportedReplyUserList.Contains(reply.WriterNo))
			{
				return;
			}

			reportedReplyUserList.Add(reply.WriterNo);
			this.Save("ReportedReplyUserList", reportedReplyUserList);

			await this.ReportReplyContent(reply);
		}

		/// <summary>
		/// Same flow as ReportReplyUser but keyed on the post's writer, which hides all their posts
		/// in FilterList.
		/// </summary>
		public async Task ReportUser(OtakuContent content)
		{
			if (content.WriterNo == GetSavedUserNo())
			{
				return;
			}

			if (reportedUserList.Contains(content.WriterNo))
			{
				return;
			}

			reportedUserList.Add(content.WriterNo);
			this.Save("ReportedUserList", reportedUserList);

			await this.ReportContent(content);
		}

		/// <summary>
		/// Keys on the single reply number, so only that reply is hidden; the server receives the
		/// same request as ReportReplyUser.
		/// </summary>
		public async Task ReportReply(OtakuReply reply)
		{
			if (reply.WriterNo == GetSavedUserNo())
			{
				return;
			}

			if (reportedReplyList.Contains(reply.ReplyNo))
			{
				return;
			}

			reportedReplyList.Add(reply.ReplyNo);
			this.Save("ReportedReplyList", reportedReplyList);

			await this.ReportReplyContent(reply);
		}

		/// <summary>
		/// Keys on the board number, hiding just this post; own posts and repeats are skipped.
		/// </summary>
		public async Task ReportPosting(OtakuContent content)
		{
			if (content.WriterNo == GetSavedUserNo())
			{
				return;
			}

			if (reportedPostList.Contains(content.BoardNo))
			{
				return;
			}

			reportedPostList.Add(content.BoardNo);
			this.Save("ReportedPostList", reportedPostList);

			await this.ReportContent(content);
		}
			
		/// <summary>
		/// Asks for confirmation first; anything but Yes returns false without sending a request.
		/// </summary>
		public async Task<bool> DeleteReply(OtakuReply reply)
		{
			DialogResult result = await device.ShowMessageBox(OtakuLocalStrings.GetString("confirm_delete"), DialogButtons.YesNo);

			if (result != DialogResult.Yes)
			{
				return false;
			}

			DeleteReplyRequest deleteReplyRequest = new DeleteReplyRequest()
			{
				UserNo = GetSavedUserNo(),
				DeviceId = GetSavedDeviceId(),
				BoardNo = reply.BoardNo,
				ReplyNo = reply.ReplyNo
			};

			string text = MakeRequestText(deleteReplyRequest, true);

			return await this.SimpleRequest("DeleteReply.102", text);
		}

		/// <summary>
		/// Only the writer may delete: a mismatch returns false before any dialog appears.
		/// </summary>
		public async Task<bool> DeletePosting(OtakuContent content)
		{
			if (content.WriterNo != GetSavedUserNo())
			{
				return false;
			}

			DialogResult result = await device.ShowMessageBox(OtakuLocalStrings.GetString("confirm_delete"), DialogButtons.YesNo);

			if (result != DialogResult.Yes)
			{
				return false;
			}

			DeleteContentRequest deleteContentRequest = new DeleteContentRequest()
			{
				UserNo = GetSavedUserNo(),
				DeviceId = GetSavedDeviceId(),
				BoardNo = content.BoardNo
			};

			string text = MakeRequestText(deleteContentRequest, true);

			bool isSuccess = await this.SimpleRequest("DeleteContent.102", text);

			if (isSuccess)
			{
				// The deleted board number goes into the in-memory deletePostList so FilterList
				// hides it for the rest of the process even if the server still returns it.
				deletePostList.Add(content.BoardNo);
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Works on a copy so the caller's list is untouched. Reply entries are matched against
		/// reply-level lists, Write entries against post-level lists, and other How values always
		/// stay.
		/// </summary>
		public List<OtakuHistory> FilterAlarmList(List<OtakuHistory> list)
		{
			List<OtakuHistory> result = new List<OtakuHistory>(list);

			for (int i=0; i<result.Count; i++)
			{
				OtakuHistory history = result[i];

				if (history.How == HistoryHow.Reply)
				{
					if (reportedReplyList.Contains(history.What) || reportedReplyUserList.Contains(history.Who))
					{
						// After RemoveAt the next item shifts into index i, so i is stepped back.
						// Example: with [a,b,c] and b reported, i=1 removes b, i becomes 0, the
						// loop makes it 1 and c is checked.
						result.RemoveAt(i);
						i--;
					}
				}
				else if (history.How == HistoryHow.Write)
				{
					if (reportedPostList.Contains(history.What) || reportedUserList.Contains(history.Who))
					{
						result.RemoveAt(i);
						i--;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Drops replies that were reported or whose writer was reported, using the same
		/// remove-and-step-back loop on a copy.
		/// </summary>
		public List<OtakuReply> FilterReplyList(List<OtakuReply> list)
		{
			List<OtakuReply> result = new List<OtakuReply>(list);

			for (int i=0; i<result.Count; i++)
			{
				OtakuReply reply = result[i];

				if (reportedReplyList.Contains(reply.ReplyNo) || reportedReplyUserList.Contains(reply.WriterNo))
				{
					result.RemoveAt(i);
					i--;
				}
			}

			return result;
		}

		/// <summary>
		/// Board numbers deleted in this process; static and never persisted, so it is empty after
		/// a restart.
		/// </summary>
		static List<long> deletePostList = new List<long>();

		/// <summary>
		/// Hides posts that were reported, written by a reported user or deleted here, returning a
		/// filtered copy.
		/// </summary>
		public List<OtakuContent> FilterList(List<OtakuContent> list)
		{
			List<OtakuContent> result = new List<OtakuContent>(list);

			for (int i=0; i<result.Count; i++)
			{
				OtakuContent content = result[i];

				if (reportedPostList.Contains(content.BoardNo) || reportedUserList.Contains(content.WriterNo) || deletePostList.Contains(content.BoardNo))
				{
					result.RemoveAt(i);
					i--;
				}
			}

			return result;
		}

		#endregion

		#region REQUEST SPECIFIC

		/// <summary>
		/// Reads the static follow list. With no followed rooms it sends nothing and returns one
		/// placeholder item showing the localized empty text and a Unix-epoch date.
		/// </summary>
		public async Task<List<OtakuContent>> LoadFollowTimelineList()
		{
			List<int> list = followRoomList;

			if (list.Count == 0)
			{
				DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

				OtakuContent result = new OtakuContent();
				result.RoomName = GetLocalString("follow_empty");
				result.ReplyCount = 0;
				result.WriterComment = "OTAKU";
				result.LikeCount = 0;
				result.CreatedDate = unixEpoch;
				result.FileNameList = new List<string>();
				result.MessageText = string.Empty;
				return new List<OtakuContent>() { result };
			}

			FollowListingRequest requestBody = new FollowListingRequest()
			{
				FollowList = list
			};

			string text = MakeRequestText(requestBody, false);

			var followList = await this.Request<List<OtakuContent>>("FollowListing.102", text);
			// Null means the request failed; callers must handle null separately from an empty
			// list.
			return followList == null ? null : FilterList(followList);
		}

		/// <summary>
		/// The user number is sent only for the User timeline kind, 0 otherwise. The default pageNo
		/// of long.MaxValue is the value used for the first page.
		/// </summary>
		public async Task<List<OtakuContent>> LoadTimelineList(int timelineKind, long pageNo = long.MaxValue)
		{
			ListingRequest requestBody = new ListingRequest()
			{
				Key = timelineKind,
				LocaleId = OtakuTimeLine.LocaleIdFor(timelineKind),
				UserNo = timelineKind == OtakuTimeLine.User ? GetSavedUserNo() : 0,
				PageNo = pageNo
			};

			string text = MakeRequestText(requestBody, false);

			List<OtakuContent> list = await this.Request<List<OtakuContent>>("Listing.102", text);

			// A failed Follow timeline becomes one placeholder item instead of null; every other
			// kind returns null on failure.
			if (list == null && timelineKind == OtakuTimeLine.Follow)
			{
				DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

				OtakuContent result = new OtakuContent();
				result.RoomName = GetLocalString("unfollow_empty");
				result.ReplyCount = 0;
				result.WriterComment = "OTAKU";
				result.LikeCount = 0;
				result.CreatedDate = unixEpoch;
				result.FileNameList = new List<string>();
				result.MessageText = string.Empty;
				return new List<OtakuContent>() { result };
			}

			return list == null ? null : FilterList(list);
		}

		/// <summary>
		/// Requests one page of a single room's posts and filters them; null on failure.
		/// </summary>
		public async Task<List<OtakuContent>> LoadContentList(int roomNo, long pageNo = long.MaxValue)
		{
			ListingRequest requestBody = new ListingRequest()
			{
				RoomNo = roomNo,
				PageNo = pageNo
			};

			string text = MakeRequestText(requestBody, false);

			List<OtakuContent> list = await this.Request<List<OtakuContent>>("Listing.102", text);

			return list == null ? null : FilterList(list);
		}

		public async Task<bool> ChangeUserPicture(string path)
		{
			var fileData = PCLFile.ReadAllBytes(path);

			// A missing file or fewer than 2 bytes returns false without contacting the server.
			if (fileData == null || fileData.Length < 2)
			{
				return false;
			}

			var requestBody = new ChangeUserPictureRequest()
			{
				UserNo = GetSavedUserNo(),
				DeviceId = GetSavedDeviceId(),
				UploadFile = fileData
			};

			var text = this.MakeRequestText(requestBody, true);

			return await this.SimpleRequest("ChangeUserPicture.102", text);
		}

		/// <summary>
		/// Compares after trimming, so " name " equal to the saved "name" returns true with no
		/// request.
		/// </summary>
		public async Task<bool> ChangeNickName(string value)
		{
			value = value.Trim();

			if (value == GetSavedNickName())
			{
				return true;
			}

			var requestBody = new ChangeProfileTextRequest()
			{
				UserNo = GetSavedUserNo(),
				DeviceId = GetSavedDeviceId(),
				Text = value
			};

			string text = MakeRequestText(requestBody, true);
			// The keyboard is hidden before the request so any error dialog is not covered.
			device.HideKeyboard();
			if (await this.SimpleRequest("ChangeProfileText.102", text))
			{
				// Saved locally only after the server accepts it, keeping the local copy in step
				// with the server.
				SaveNickName(value);
				return true;
			}
			else
			{
				return false;
			}
		}

		#endregion

		#region GUID

		/// <summary>
		/// Returns the stored id when it decrypts to a non-empty string; Guid.Parse throws if that
		/// text is not a Guid. Otherwise a fresh Guid is encrypted and stored in backup storage.
		/// </summary>
		Guid LoadOrCreateGuid()
		{
			string encryptedId = PCLHelper.LoadFromBackup("OtakuKeyNamesDeviceId");

			if (!string.IsNullOrEmpty(encryptedId))
			{
				string decryptedId = PCLHelper.Decrypt(encryptedId);

				if (!string.IsNullOrEmpty(decryptedId))
				{
					return Guid.Parse(decryptedId);
				}
			}

			Guid guid = Guid.NewGuid();
			encryptedId = PCLHelper.Encrypt(guid.ToString());
			PCLHelper.SaveToBackup("OtakuKeyNamesDeviceId", encryptedId);
			return guid;
		}

		#endregion

		#region SAVE/LOAD

		/// <summary>
		/// Thin wrappers over PCLHelper so the properties and methods here share one key-value
		/// store.
		/// </summary>
		public T Load<T>(string key, T defaultValue = default(T))
		{
			return PCLHelper.Load<T>(key, defaultValue);
		}

		public void Save(string key, object anObject)
		{
			PCLHelper.Save(key, anObject);
		}

		#endregion

		#region NEWVERSION

		/// <summary>
		/// Defaults to true, so the first run and any version change flagged by CheckVersion show
		/// the intro once; the flag is cleared before the dialog, and the dialog is not awaited.
		/// </summary>
		public bool CheckNewVersion()
		{
			bool result = PCLHelper.Load<bool>("NewVersionCheck", true);

			if (result)
			{
				PCLHelper.Save("NewVersionCheck", false);

				string message = OtakuLocalStrings.GetString("version_intro_update");
				device.ShowMessageBox(message, DialogButtons.Ok);
			}

			return result;
		}

		#endregion

		#region CRASH INFO

		/// <summary>
		/// Crash-recovery values written by EnterRoom and read back on the next launch; each getter
		/// reads storage on every access.
		/// </summary>
		public int SavedRoomNoForCrash
		{
			get
			{
				return Load<int>("SavedRoomNoForCrash");
			}

			set
			{
				Save("SavedRoomNoForCrash", value);
			}
		}

		public long SavedBoardNoForCrash
		{
			get
			{
				return Load<long>("SavedBoardNoForCrash");
			}

			set
			{
				Save("SavedBoardNoForCrash", value);
			}
		}

		public string SavedRoomNameForCrash
		{
			get
			{
				return Load<string>("SavedRoomNameForCrash");
			}

			set
			{
				Save("SavedRoomNameForCrash", value);
			}
		}

		#endregion

		#region COMMON UTILS

		/// <summary>
		/// Korean and Japanese read their own key with no fallback; every other language reads
		/// "en". Returns null when the table or key is missing, which callers treat as "no notice".
		/// </summary>
		string EnglishDefaultLocalizedString(Dictionary<string, string> table)
		{
			if (table == null)
			{
				return null;
			}

			string currentLanguage = OtakuLocalStrings.CurrentLanguage;

			if (currentLanguage=="ko"||currentLanguage=="ja")
			{
				if (table.ContainsKey(currentLanguage))
				{
					return table[currentLanguage];
				}
				else
				{
					return null;
				}
			}
			else
			{
				if (table.ContainsKey("en"))
				{
					return table["en"];
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Serializes to JSON and, when asked, encrypts the whole string; requests carrying user or
		/// device identity pass true.
		/// </summary>
		string MakeRequestText(object jsonObject, bool encrypt)
		{
			string text = JsonHelper.ToJsonString(jsonObject);

			if (encrypt)
			{
				text = PCLHelper.Encrypt(text);
			}

			return text;
		}

		#endregion

		#region CHECKSERVER

		/// <summary>
		/// OS type 0 is treated as iOS, matching the check in Loading.
		/// </summary>
		private void GoToUpdate()
		{
			if (PCLDevice.GetOSType() == 0) //ios
			{
				device.Browse("http://itunes.apple.com/app/id<APP_STORE_ID>?mt=8");
			}
			else
			{
				device.Browse("https://play.google.com/store/apps/details?id=<PLAY_STORE_PACKAGE_ID>");
			}
		}

		/// <summary>
		/// Checks run in a fixed order and only the last branch returns true: no response, then a
		/// forced update, then server down, then an optional notice.
		/// </summary>
		async Task<bool> CheckServer(int userNo)
		{
			var requestBody = new CheckServerRequest3()
			{
				ClientVersion = PCLDevice.GetClientVersion(),
				UserNo = userNo
			};

			string text = MakeRequestText(requestBody, false);

			var response = await OtakuClient2.Request<CheckServerResponse>("CheckServer3.102", text, CancellationToken.None);

			if (response == null)
			{
				await this.ShowLocalizedMessageBox("error_connect");
				return false;
			}
			else if (response.LimitVersion)
			{
				var result = await this.ShowLocalizedMessageBox("checkserver_version");

				// The store page opens only when the user confirms, but the result is false either
				// way, so Loading stops.
				if (result == DialogResult.Ok)
				{
					GoToUpdate();
				}

				return false;
			}
			else if (response.ServerDown)
			{
				string serverDownMessage = this.GetLocalString("checkserver_serverdown");

				// A server-supplied notice in the user's language replaces the default server-down
				// text.
				string noticeMessage = EnglishDefaultLocalizedString(response.NoticeText);

				if (noticeMessage != null)
				{
					serverDownMessage = noticeMessage;
				}

				await device.ShowMessageBox(serverDownMessage, DialogButtons.Ok);
				return false;
			}
			else
			{
				string message = EnglishDefaultLocalizedString(response.NoticeText);

				if (message != null)
				{
					await device.ShowMessageBox(message, DialogButtons.Ok);
				}
			}

			return true;
		}

		#endregion

		#region LOCALEID

		/// <summary>
		/// Packs each character's low byte into successive bytes of an int, first character lowest.
		/// Example: "ko" is 0x6B then 0x6F, giving 0x6F6B = 28523. Because C# masks int shift
		/// counts to 5 bits, a fifth character would OR into the lowest byte again.
		/// </summary>
		int LocaleIdFromLanguage(string language)
		{
			int shift = 0;
			int value = 0;

			foreach (char c in language)
			{
				byte b = (byte)c;
				value |= b << 8 * shift++;
			}

			return value;
		}

		/// <summary>
		/// 0 means "not computed"; an empty language string also yields 0, so it is then recomputed
		/// on every call.
		/// </summary>
		int localeId;
		public int GetLocaleId()
		{
			if (localeId == 0)
			{
				string currentLanguage = OtakuLocalStrings.CurrentLanguage;
				localeId = LocaleIdFromLanguage(currentLanguage);
			}

			return localeId;
		}

		#endregion

		#region PUSHID, USER REGISTRATION

		/// <summary>
		/// The push id info is serialized to its own JSON string and nested in the encrypted
		/// request. On success the id is saved so Loading can skip registering it again.
		/// </summary>
		async Task<bool> RegisterPushId(string pushId, PushTypes type = PushTypes.GCM)
		{
			int userNo = GetSavedUserNo();

			OtakuPushId pushIdInfo = new OtakuPushId();
			pushIdInfo.Type = type;
			pushIdInfo.UserNo = userNo;
			pushIdInfo.Id = pushId;

			RegisterPushIdRequest requestBody = new RegisterPushIdRequest()
			{
				UserNo = GetSavedUserNo(),
				DeviceId = GetSavedDeviceId(),
				OtakuPushId = JsonHelper.ToJsonString(pushIdInfo)
			};

			string text = MakeRequestText(requestBody, true);
			SimpleResponse response = await OtakuClient2.Request<SimpleResponse>("RegisterPushId.102", text, CancellationToken.None);

			if (response != null)
			{
				Save("SavedPushId", pushId);
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Fails when there is no response or the number is not positive. The number is saved under
		/// the key GetSavedUserNo reads, and since 0 is never cached the next call picks it up.
		/// </summary>
		async Task<bool> RegisterUser()
		{
			RegisterUserRequest requestBody = new RegisterUserRequest()
			{
				OSType = Melvibex.PCLController.PCLDevice.GetOSType(),
				LocaleId = GetLocaleId(),
				ModelName = Melvibex.PCLController.PCLDevice.GetModelName(),
				DeviceId = GetSavedDeviceId(),
			};

			string text = MakeRequestText(requestBody, true);

			RegisterUserResponse response = await OtakuClient2.Request<RegisterUserResponse>("RegisterUser.102", text, CancellationToken.None);

			if (response == null || response.UserNo <= 0)
			{
				await ShowLocalizedMessageBox("registeruser_failed");
				return false;
			}

			Save("OtakuKeyNamesUserNo", response.UserNo);
			return true;
		}

		/// <summary>
		/// Stored as JSON text in backup storage; absent text reads as false.
		/// </summary>
		public bool EULAChecked
		{
			get
			{
				string text = PCLHelper.LoadFromBackup("EULAChecked");
				if (string.IsNullOrEmpty(text))
				{
					return false;
				}
				else
				{
					return JsonHelper.ToJsonObject<bool>(text);
				}
			}
			set
			{
				string text = JsonHelper.ToJsonString(value);
				PCLHelper.SaveToBackup("EULAChecked", text);
			}
		}

		/// <summary>
		/// True while no positive user number is stored, meaning Loading has not registered this
		/// device yet.
		/// </summary>
		public bool NeedToRegister()
		{
			if (GetSavedUserNo() <= 0)
			{
				return true;
			}
			return false;
		}

		#endregion

		#region UTILS

		/// <summary>
		/// Fetches the latest state of one post since a history number; returns null after showing
		/// the receive error, and otherwise filters its replies.
		/// </summary>
		public async Task<RefreshContentResponse2> RefreshContent(long boardNo, long historyNo)
		{
			RefreshContentRequest requestBody = new RefreshContentRequest()
			{
				BoardNo = boardNo,
				HistoryNo = historyNo
			};

			string text = MakeRequestText(requestBody, false);
			RefreshContentResponse2 response = await this.Request<RefreshContentResponse2>("RefreshContent2.102", text);

			if (response == null)
			{
				await this.ShowLocalizedMessageBox("error_receive");
			}
			else if (response.ReplyList != null)
			{
				response.ReplyList = FilterReplyList(response.ReplyList);
			}

			return response;
		}

		#endregion

		#region ALRAM HISTORY

		/// <summary>
		/// A failed request becomes a single "gone" notice. An empty result adds an "empty" notice
		/// only on the first page (pageNo long.MaxValue), so later empty pages stay empty.
		/// Filtering runs last.
		/// </summary>
		public async Task<List<OtakuHistory>> LoadAlarmList(int key, long pageNo = long.MaxValue)
		{
			HistoryListRequest requestBody = new HistoryListRequest()
			{
				Key = key,
				UserNo = GetSavedUserNo(),
				PageNo = pageNo
			};

			string text = MakeRequestText(requestBody, false);
			List<OtakuHistory> list = await this.Request<List<OtakuHistory>>("HistoryList.102", text);

			if (list == null)
			{
				OtakuHistory goneNotice = new OtakuHistory() { How = HistoryHow.Reply, When = OtakuController.GetUtcNow(), SummaryText = this.GetLocalString("history_gone") };
				list = new List<OtakuHistory>()
				{
					goneNotice
				};
			}
			else if (list.Count == 0 && pageNo == long.MaxValue)
			{
				OtakuHistory emptyNotice = new OtakuHistory() { How = HistoryHow.Reply, When = OtakuController.GetUtcNow(), SummaryText = this.GetLocalString("history_empty") };
				list.Add(emptyNotice);
			}

			//filter here!
			return FilterAlarmList(list);
		}

		#endregion

		#region REPLYLIST

		/// <summary>
		/// Loads one page of replies for a post; null on failure, otherwise filtered.
		/// </summary>
		public async Task<List<OtakuReply>> LoadReplyList(long boardNo, long pageNo = long.MaxValue)
		{
			ReplyListRequest requestBody = new ReplyListRequest()
			{
				BoardNo = boardNo,
				PageNo = pageNo
			};

			string text = MakeRequestText(requestBody, false);
			List<OtakuReply> responseList = await this.Request<List<OtakuReply>>("ReplyList.102", text);

			return responseList == null ? null : FilterReplyList(responseList);
		}

		#endregion

		#region ROOMS

		/// <summary>
		/// Any of these characters rejects a search keyword.
		/// </summary>
		const string specialCharacters = "%!@#$%^&*()?/>.<,:;'\\|}]{[_~`+=-\"";
		char[] specialCharactersArray;

		/// <summary>
		/// Throws if str is null; otherwise true when any character from the array occurs.
		/// </summary>
		public bool HasSpecialCharacters(string str)
		{
			if (str.IndexOfAny(specialCharactersArray) == -1)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		public async Task<SearchRoomResponse> LoadRoomInfo(long boardNo)
		{
			RoomInfoRequest requestBody = new RoomInfoRequest()
			{
				BoardNo = boardNo
			};

			string text = MakeRequestText(requestBody, false);

			return await this.Request<SearchRoomResponse>("RoomInfo.102", text);
		}

		/// <summary>
		/// The last keyword sent, used to skip repeating the same search.
		/// </summary>
		string lastSearchKeyword;
		/// <summary>
		/// Every rejected or skipped case returns null, the same as a failed request, so callers
		/// cannot tell them apart from the result alone.
		/// </summary>
		public async Task<List<SearchRoomResponse>> SearchRoom(string keyword)
		{
			if (keyword.Length < 1)
			{
				await this.ShowLocalizedMessageBox("search_room_input_short");
				// The keyboard is reopened so the user can type a longer keyword.
				device.ShowKeyboard();
				return null;
			}

			if (HasSpecialCharacters(keyword))
			{
				await this.ShowLocalizedMessageBox("search_room_input_esc");
				return null;
			}

			// A repeat of the last keyword returns null without a request.
			if (keyword == lastSearchKeyword)
			{
				return null;
			}
			else
			{
				lastSearchKeyword = keyword;
			}

			device.HideKeyboard();
			SearchRoomRequest requestBody = new SearchRoomRequest()
			{
				Text = keyword
			};

			string text = MakeRequestText(requestBody, false);

			List<SearchRoomResponse> list = await this.Request<List<SearchRoomResponse>>("SearchRoom.102", text);

			if(list == null)
			{
				// Cleared on failure so the same keyword can be retried.
				lastSearchKeyword = null;
			}

			return list;
		}

		/// <summary>
		/// Returns the new room number, or 0 after showing an error when the request fails or the
		/// number is not positive.
		/// </summary>
		public async Task<int> MakeRoom(string roomName)
		{
			MakeRoomRequest requestBody = new MakeRoomRequest()
			{
				RoomName = roomName,
				UserNo = GetSavedUserNo(),
				DeviceId = GetSavedDeviceId()
			};

			string text = MakeRequestText(requestBody, true);
			
			MakeRoomResponse response = await this.Request<MakeRoomResponse>("MakeRoom.102", text);

			if (response == null || response.RoomNo <= 0)
			{
				await this.ShowLocalizedMessageBox("error_makeroom");
				return 0;
			}

			return response.RoomNo;
		}

		/// <summary>
		/// Keeps the most recently entered room first. Remove uses SearchRoomResponse's own
		/// equality, so whether an older entry for the same room goes depends on that type. After
		/// insertion one item past index 99 is dropped, keeping at most 100.
		/// </summary>
		public void SaveRoomHistory(SearchRoomResponse item)
		{
			List<SearchRoomResponse> list = Load<List<SearchRoomResponse>>("RoomHistory");

			if (list == null)
			{
				list = new List<SearchRoomResponse>();
			}

			list.Remove(item);
			list.Insert(0, item);

			if (list.Count > 100)
			{
				list.RemoveAt(100);
			}

			Save("RoomHistory", list);
		}

		public void ClearRoomHistory()
		{
			Save("RoomHistory", new List<SearchRoomResponse>());
		}

		/// <summary>
		/// Records the room for crash recovery, moves it to the top of the history and stores it as
		/// the current room that MakeContent posts to.
		/// </summary>
		public void EnterRoom(int roomNo, string roomName)
		{
			this.SavedRoomNoForCrash = roomNo;
			this.SavedRoomNameForCrash = roomName;

			SearchRoomResponse item = new SearchRoomResponse()
			{
				RoomNo = roomNo,
				RoomName = roomName
			};

			SaveRoomHistory(item);

			Save("OtakuKeyNamesLastRoom", item);
		}

		public SearchRoomResponse CurrentRoom
		{
			get
			{
				return Load<SearchRoomResponse>("OtakuKeyNamesLastRoom");
			}
		}

		/// <summary>
		/// Depends on EnterRoom having stored a room; CurrentRoom comes straight from storage on
		/// each access.
		/// </summary>
		public int CurrentRoomNo
		{ 
			get
			{
				return CurrentRoom.RoomNo;
			}
		}

		public string CurrentRoomName
		{ 
			get
			{
				return CurrentRoom.RoomName;
			}
		}

		#endregion

		#region WRITEREPLY

		static DateTime lastWriteTime;

		/// <summary>
		/// Draft text kept across sessions under its own key.
		/// </summary>
		public string LastWriteText
		{
			get
			{
				return Load<string>("LastWriteText");
			}

			set
			{
				Save("LastWriteText", value);
			}
		}

		/// <summary>
		/// Reads every attached file first and stops with a message at the first unreadable one,
		/// before any link parsing or request. Returns the edited board number, or 0 on any
		/// failure.
		/// </summary>
		public async Task<long> EditContent(OtakuContent content, string text, List<string> pathList)
		{
			var cancellationToken = new CancellationToken();

			var fileDataList = new List<byte[]>();

			foreach (var path in pathList)
			{
				var fileData = PCLFile.ReadAllBytes(path);

				if (fileData == null)
				{
					await this.ShowLocalizedMessageBox("read_file_fail", DialogButtons.Ok);
					return 0L;
				}
				else
				{
					fileDataList.Add(fileData);
				}
			}

			//text check
			ParsedLink parsedLink = null;
			// Splitting on each newline character means "\r\n" also produces empty entries, which
			// never match the prefix.
			var lines = text.Split(Environment.NewLine.ToCharArray());

			foreach (var line in lines)
			{
				var targetUrl = line.TrimStart(OtakuConstant.whitespaceCharacters);

				// Only lines that start, after leading whitespace, with the configured URL prefix
				// and have where=blog in the query are parsed; a later matching line overwrites an
				// earlier one. new Uri throws if the line is not a valid URI.
				if (targetUrl.StartsWith(OtakuConstant.NaverUrlHead))
				{
					Uri uri = new Uri(targetUrl);
					var parse = uri.ParseQueryString();

					if (parse.Get("where") == "blog")
					{
						var link = await OtakuClient.OtakuNaver.ParseNaverBlogLink(targetUrl, cancellationToken);

						// A failed parse aborts the whole edit; the message is shown only when the
						// token was not cancelled.
						if (link == null)
						{
							if (!cancellationToken.IsCancellationRequested)
							{
								await this.ShowLocalizedMessageBox("error_naverblog", DialogButtons.Ok);
							}

							return 0L;
						}
						parsedLink = link;
					}
				}
			}

			// The inner request is serialized separately and nested as a string in the wrapper
			// beside the raw file bytes, and the wrapper as a whole is then encrypted.
			var requestBody = new EditContentRequest()
			{
				UserNo = GetSavedUserNo(),
				DeviceId = GetSavedDeviceId(),
				BoardNo = content.BoardNo,
				Text = text,
				ParsedLink = await MakeParsedLink(text, parsedLink)
			};

			var requestWrapper = new EditContentRequestWrapper()
			{
				Request = JsonHelper.ToJsonString(requestBody),
				UploadFileList = fileDataList
			};

			string requestText = this.MakeRequestText(requestWrapper, true);
			var response = await OtakuClient2.Request<EditContentResponse>("EditContent.102", requestText, CancellationToken.None);

			if (response == null)
			{
				await this.ShowLocalizedMessageBox("error_request", DialogButtons.Ok);

				return 0L;
			}

			// Result flags are checked in order and the first set flag decides the message;
			// Success is checked last.
			if (response.ResultState.NotProperRequest)
			{
				await this.ShowLocalizedMessageBox("writereply_invaliddata", DialogButtons.Ok);
				return 0L;
			}

			if (response.ResultState.OutOfBalance)
			{
				await this.ShowLocalizedMessageBox("writereply_outofbalance", DialogButtons.Ok);
				return 0L;
			}

			if (response.ResultState.FileSizeLimitExceeded)
			{
				await this.ShowLocalizedMessageBox("writereply_filesizelimitexceeded", DialogButtons.Ok);
				return 0L;
			}

			if (response.ResultState.Success)
			{
				return content.BoardNo;
			}
			else
			{
				await this.ShowLocalizedMessageBox("error_request", DialogButtons.Ok);

				return 0L;
			}
		}

		/// <summary>
		/// Checks run in order: record the write time, reject offensive URLs, parse a blog link,
		/// then read files. Any failure shows its message and returns 0; success returns the
		/// server's new board number.
		/// </summary>
		public async Task<long> MakeContent(string text, List<string> pathList)
		{
			var cancellationToken = new CancellationToken();

			SaveCurrentWriteTime(OtakuController.GetUtcNow());

			if (HasOffensiveUrl(text))
			{
				await this.ShowLocalizedMessageBox("error_offensiveurl", DialogButtons.Ok);
				return 0L;
			}

			//text check
			ParsedLink parsedLink = null;
			var lines = text.Split(Environment.NewLine.ToCharArray());

			foreach (var line in lines)
			{
				var targetUrl = line.TrimStart(OtakuConstant.whitespaceCharacters);

				if (targetUrl.StartsWith(OtakuConstant.NaverUrlHead))
				{
					Uri uri = new Uri(targetUrl);
					var parse = uri.ParseQueryString();

					if (parse.Get("where") == "blog")
					{
						var link = await OtakuClient.OtakuNaver.ParseNaverBlogLink(targetUrl, cancellationToken);

						if (link == null)
						{
							if (!cancellationToken.IsCancellationRequested)
							{
								await this.ShowLocalizedMessageBox("error_naverblog", DialogButtons.Ok);
							}

							return 0L;
						}
						parsedLink = link;
					}
				}
			}

			var fileDataList = new List<byte[]>();

			foreach (var path in pathList)
			{
				var fileData = PCLFile.ReadAllBytes(path);

				if (fileData == null)
				{
					await this.ShowLocalizedMessageBox("read_file_fail", DialogButtons.Ok);
					return 0L;
				}
				else
				{
					fileDataList.Add(fileData);
				}
			}

			// The room comes from CurrentRoomNo, so EnterRoom must have run first.
			var requestBody = new MakeContentRequest()
			{
				UserNo = GetSavedUserNo(),
				DeviceId = GetSavedDeviceId(),
				RoomNo = this.CurrentRoomNo,
				Text = text,
				LocaleId = this.GetLocaleId(),
				ParsedLink = await MakeParsedLink(text, parsedLink)
			};

			var requestWrapper = new MakeContentRequestWrapper()
			{
				Request = JsonHelper.ToJsonString(requestBody),
				UploadFileList = fileDataList
			};

			string requestText = this.MakeRequestText(requestWrapper, true);
			var response = await OtakuClient2.Request<MakeContentResponse>("MakeContent.102", requestText, CancellationToken.None);

			if (response == null)
			{
				await this.ShowLocalizedMessageBox("error_request", DialogButtons.Ok);

				return 0L;
			}

			if (response.ResultState.NotProperRequest)
			{
				await this.ShowLocalizedMessageBox("writereply_invaliddata", DialogButtons.Ok);
				return 0L;
			}

			if (response.ResultState.OutOfBalance)
			{
				await this.ShowLocalizedMessageBox("writereply_outofbalance", DialogButtons.Ok);
				return 0L;
			}

			if (response.ResultState.FileSizeLimitExceeded)
			{
				await this.ShowLocalizedMessageBox("writereply_filesizelimitexceeded", DialogButtons.Ok);
				return 0L;
			}

			// Only new posts check TooManyWrite; EditContent does not.
			if (response.ResultState.TooManyWrite)
			{
				await this.ShowLocalizedMessageBox("writereply_toomanywrite", DialogButtons.Ok);
				return 0L;
			}

			if (response.ResultState.Success)
			{
				// After a successful post the room is followed automatically and the follow list
				// is persisted.
				if (!OtakuController.followRoomList.Contains(this.CurrentRoomNo))
				{
					OtakuController.followRoomList.Add(this.CurrentRoomNo);
					PCLHelper.Save("FollowList", OtakuController.followRoomList);
				}

				return response.BoardNo;
			}
			else
			{
				await this.ShowLocalizedMessageBox("error_request", DialogButtons.Ok);

				return 0L;
			}
		}

		#endregion

		#region LIKE

		/// <summary>
		/// Room numbers the user follows, loaded lazily from storage and shared statically; a
		/// missing stored list gives an empty one.
		/// </summary>
		public static List<int> followRoomList
		{
			get
			{
				if (_followRoomList == null)
				{
					_followRoomList = PCLHelper.Load<List<int>>("FollowList", null);

					if (_followRoomList == null)
					{
						_followRoomList = new List<int>();
					}
				}

				return _followRoomList;
			}
		}

		static List<int> _followRoomList;

		public static bool CheckThisFollow(int roomNo)
		{
			return followRoomList.Contains(roomNo);
		}

		/// <summary>
		/// At most 20 follows; callers check this before Follow, which itself does not enforce it.
		/// </summary>
		public static bool CanFollowMore()
		{
			return followRoomList.Count < 20;
		}

		/// <summary>
		/// Persists only when the room was not already followed, so repeated calls write nothing.
		/// </summary>
		public static void Follow(int roomNo)
		{
			if (!followRoomList.Contains(roomNo))
			{
				followRoomList.Add(roomNo);
				PCLHelper.Save("FollowList", followRoomList);
			}
		}

		public static void UnFollow(int roomNo)
		{
			if (followRoomList.Contains(roomNo))
			{
				followRoomList.Remove(roomNo);
				PCLHelper.Save("FollowList", followRoomList);
			}
		}

		/// <summary>
		/// Board numbers the user has liked, lazily loaded and shared statically.
		/// </summary>
		public static List<long> likeList
		{
			get
			{
				if (_likeList == null)
				{
					_likeList = PCLHelper.Load<List<long>>("OtakuKeyNamesLikeList", null);

					if (_likeList == null)
					{
						_likeList = new List<long>();
					}
				}

				return _likeList;
			}
		}

		static List<long> _likeList;

		/// <summary>
		/// Skips duplicates. New likes are appended, so when the count passes 1000 the oldest entry
		/// at index 0 is dropped.
		/// </summary>
		public static void SaveLike(long boardNo)
		{
			if (likeList.Contains(boardNo))
			{
				return;
			}

			likeList.Add(boardNo);

			if (likeList.Count > 1000)
			{
				likeList.RemoveAt(0);
			}

			PCLHelper.Save("OtakuKeyNamesLikeList", likeList);
		}

		public static bool CheckThisLike(long boardNo)
		{
			return likeList.Contains(boardNo);
		}

		#endregion

		#region MUTE

		/// <summary>
		/// Board numbers the user has muted, lazily loaded and shared statically.
		/// </summary>
		public static List<long> muteList
		{
			get
			{
				if (_muteList == null)
				{
					_muteList = PCLHelper.Load<List<long>>("OtakuKeyNamesMuteList", null);

					if (_muteList == null)
					{
						_muteList = new List<long>();
					}
				}

				return _muteList;
			}
		}

		static List<long> _muteList;
		///muteboard feature
		public string ToggleMuteBoardText(long boardNo)
		{
			if (muteList.Contains(boardNo))
			{
				return OtakuLocalStrings.GetString("unmute_board");
			}
			else
			{
				return OtakuLocalStrings.GetString("mute_board");
			}
		}

		/// <summary>
		/// MuteOrUnMute is true when the board is not yet muted, asking the server to mute it. The
		/// local list is toggled only after the server accepts.
		/// </summary>
		public async Task ToggleMuteBoard(long boardNo)
		{
			MuteBoardRequest requestBody = new MuteBoardRequest()
			{
				UserNo = GetSavedUserNo(),
				BoardNo = boardNo,
				MuteOrUnMute = (!muteList.Contains(boardNo))
			};

			string text = MakeRequestText(requestBody, true);

			if (await this.SimpleRequest("MuteBoard.102", text))
			{
				if (muteList.Contains(boardNo))
				{
					muteList.Remove(boardNo);
				}
				else
				{
					muteList.Add(boardNo);
				}

				// New mutes are appended, so past 1000 entries the oldest is dropped.
				if (muteList.Count > 1000)
				{
					muteList.RemoveAt(0);
				}

				PCLHelper.Save("OtakuKeyNamesMuteList", muteList);
			}
		}
		#endregion

		#region MAKELIKE
		/// <summary>
		/// Text longer than 100 characters is cut to its first 100 before sending.
		/// </summary>
		public async Task<bool> MakeLike(long boardNo, int boardWriterNo, string text)
		{
			if (text.Length > 100)
			{
				text = text.Substring(0, 100);
			}

			MakeLikeRequest requestBody = new MakeLikeRequest()
			{
				BoardNo = boardNo,
				UserNo = GetSavedUserNo(),
				DeviceId = GetSavedDeviceId(),
				BoardWriterNo = boardWriterNo,
				Text = text
			};

			string requestText = MakeRequestText(requestBody, true);

			bool isSuccess = await this.SimpleRequest("MakeLike.102", requestText);

			//SUCESS => SAVE LIKE HISTORY
			if (isSuccess)
			{
				// The like is recorded locally only on success so CheckThisLike reflects what the
				// server accepted.
				OtakuController.SaveLike(boardNo);
				return true;
			}

			return false;
		}
		#endregion

		#region MAKEREPLY

		static DateTime lastReplyTime = DateTime.MinValue;

		/// <summary>
		/// A null or empty uploadFileName means no attachment. An unreadable attachment returns
		/// false without any message; other failures show a localized dialog.
		/// </summary>
		public async Task<bool> MakeReply(long boardNo, int boardWriterNo, List<int> recentGroup, string text, string uploadFileName)
		{
			bool skipFile = false;

			if (string.IsNullOrEmpty(uploadFileName))
			{
				skipFile = true;
			}

			if (HasOffensiveUrl(text))
			{
				await this.ShowLocalizedMessageBox("error_offensiveurl", DialogButtons.Ok);
				return false;
			}

			MakeReplyRequest requestBody = new MakeReplyRequest()
			{
				BoardNo = boardNo,
				BoardWriterNo = boardWriterNo,

				UserNo = GetSavedUserNo(),
				DeviceId = GetSavedDeviceId(),

				RecentGroup = recentGroup,
				Text = text,
				LocaleId = this.GetLocaleId()
			};

			byte[] uploadFile = null;

			if (!skipFile)
			{
				uploadFile = PCLFile.ReadAllBytes(uploadFileName);

				if (uploadFile == null)
				{
					return false;
				}
			}

			// As with posts, the inner request is nested as a JSON string beside the optional file
			// bytes and the wrapper is encrypted.
			MakeReplyRequestWrapper requestWrapper = new MakeReplyRequestWrapper()
			{
				Request = JsonHelper.ToJsonString(requestBody),
				UploadFile = uploadFile,
			};

			string requestText = MakeRequestText(requestWrapper, true);

			MakeReplyResponse response = await this.Request<MakeReplyResponse>("MakeReply.102", requestText);

			if (response == null)
			{
				await this.ShowLocalizedMessageBox("error_request");
				return false;
			}

			if (response.ResultState.NotProperRequest)
			{
				await this.ShowLocalizedMessageBox("writereply_invaliddata", DialogButtons.Ok);
				return false;
			}

			if (response.ResultState.OutOfBalance)
			{
				await this.ShowLocalizedMessageBox("writereply_outofbalance", DialogButtons.Ok);
				return false;
			}

			if (response.ResultState.FileSizeLimitExceeded)
			{
				await this.ShowLocalizedMessageBox("writereply_filesizelimitexceeded", DialogButtons.Ok);
				return false;
			}

			if (response.ResultState.Success)
			{
				return true;
			}
			else
			{
				await this.ShowLocalizedMessageBox("error_request");
				return false;
			}
		}
		#endregion

		#region 동록차단
		/// <summary>
		/// A changed client version, including the first run when nothing is stored, clears the
		/// saved push id so Loading registers it again and sets the flag that makes CheckNewVersion
		/// show the intro.
		/// </summary>
		private void CheckVersion()
		{
			string clientVersion = PCLDevice.GetClientVersion();
			string savedClientVersion = PCLHelper.Load("SavedClientVersion");

			if (clientVersion != savedClientVersion)
			{
				PCLHelper.Save("SavedClientVersion", clientVersion);
				this.Save("SavedPushId", string.Empty);
				this.Save("NewVersionCheck", true);
			}
		}

		/// <summary>
		/// Same read as LoadOrCreateGuid but returns Guid.Empty instead of creating and storing a
		/// new id.
		/// </summary>
		Guid LoadSavedGuid()
		{
			string encryptedId = PCLHelper.LoadFromBackup("OtakuKeyNamesDeviceId");

			if (!string.IsNullOrEmpty(encryptedId))
			{
				string decryptedId = PCLHelper.Decrypt(encryptedId);

				if (!string.IsNullOrEmpty(decryptedId))
				{
					return Guid.Parse(decryptedId);
				}
			}

			return Guid.Empty;
		}

		/// <summary>
		/// Android only. With a user number and device id already stored, it tells the server this
		/// device's id once and records that in backup storage. Otherwise it asks the server for
		/// the Guid tied to this device id and stores it, so the same identity survives a
		/// reinstall.
		/// </summary>
		async Task CheckAndroidId()
		{
			int savedUserNo = Load<int>("OtakuKeyNamesUserNo");
			Guid savedGuid = LoadSavedGuid();

			if (savedUserNo > 0 && savedGuid != Guid.Empty)
			{
				string savedAndroidId = PCLHelper.LoadFromBackup("SavedAndroidId");

				if (string.IsNullOrEmpty(savedAndroidId))
				{
					string deviceAndroidId = device.GetAndroidId();

					if (deviceAndroidId != null)
					{
						if (await this.SaveDevice(savedUserNo, deviceAndroidId, savedGuid))
						{
							PCLHelper.SaveToBackup("SavedAndroidId", deviceAndroidId);
						}
					}
				}
			}
			else
			{
				string deviceAndroidId = device.GetAndroidId();

				if (deviceAndroidId != null)
				{
					Guid restoredGuid = await this.RestoreGuid(deviceAndroidId);

					if (restoredGuid != Guid.Empty)
					{
						string encryptedGuid = PCLHelper.Encrypt(restoredGuid.ToString());
						PCLHelper.SaveToBackup("OtakuKeyNamesDeviceId", encryptedGuid);
						PCLHelper.SaveToBackup("SavedAndroidId", deviceAndroidId);
					}
				}
			}
		}

		/// <summary>
		/// Maps user number, device id and Guid on the server; any non-null response counts as
		/// success.
		/// </summary>
		async Task<bool> SaveDevice(int userNo, string androidId, Guid guid)
		{
			var requestBody = new SaveDeviceRequest()
			{
				UserNo = userNo,
				AndroidId = androidId,
				DeviceId = guid,
			};

			var text = this.MakeRequestText(requestBody, true);
			var response = await OtakuClient2.Request<SimpleResponse>("SaveDevice.102", text, CancellationToken.None);

			if (response != null)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Returns Guid.Empty when there is no response or no id; Guid.Parse throws if the
		/// decrypted text is not a Guid.
		/// </summary>
		async Task<Guid> RestoreGuid(string androidId)
		{
			var requestBody = new RestoreDeviceRequest()
			{
				AndroidId = androidId
			};

			var text = this.MakeRequestText(requestBody, true);
			var response = await OtakuClient2.Request<RestoreDeviceResponse>("RestoreDevice.102", text, CancellationToken.None);

			if (response == null)
			{
				return Guid.Empty;
			}

			var encryptedGuid = response.GUID;

			if (!string.IsNullOrEmpty(encryptedGuid))
			{
				return Guid.Parse(PCLHelper.Decrypt(encryptedGuid));
			}
			else
			{
				return Guid.Empty;
			}
		}

		/// <summary>
		/// iOS only. Keeps the plain store and the keychain holding the same device id: a keychain
		/// value fills an empty local entry, and otherwise the local value, created first if
		/// missing, is written to the keychain.
		/// </summary>
		void CheckKeychainId()
		{
			string savedDeviceId = PCLHelper.Load("OtakuKeyNamesDeviceId");

			string keychainDeviceId = PCLSaver.LoadFromKeychain("OtakuKeyNamesDeviceId");

			if (!string.IsNullOrEmpty(keychainDeviceId))
			{
				if (string.IsNullOrEmpty(savedDeviceId))
				{
					PCLHelper.Save("OtakuKeyNamesDeviceId", keychainDeviceId);
				}
			}
			else
			{
				if (string.IsNullOrEmpty(savedDeviceId))
				{
					this.LoadOrCreateGuid();
					savedDeviceId = PCLHelper.Load("OtakuKeyNamesDeviceId");
				}

				PCLSaver.SaveToKeychain("OtakuKeyNamesDeviceId", savedDeviceId);
			}
		}
		#endregion

		#region ONALARM
		/// <summary>
		/// Startup sequence: CheckVersion must run before the push id is read because it may clear
		/// it. Returns the user number, or 0 when the server check fails; a value of 0 or less
		/// after that means registration failed.
		/// </summary>
		public async Task<int> Loading()
		{
			bool isIOS = PCLDevice.GetOSType() == 0;

			CheckVersion();
			int savedUserNo = GetSavedUserNo();
			bool serverOk = await this.CheckServer(savedUserNo);

			if (!serverOk)
			{
				return 0;
			}

			string savedPushId = GetSavedPushId();

			if (!isIOS)
			{
				await CheckAndroidId();

				// On Android an empty saved id means the device id must be fetched and registered;
				// a stored id is replaced by empty so nothing is sent again.
				if (string.IsNullOrEmpty(savedPushId))
				{
					savedPushId = await device.LoadPushId();
				}
				else
				{
					savedPushId = string.Empty;
				}
			}
			else
			{
				CheckKeychainId();
				string devicePushId = await device.LoadPushId();

				// On iOS the device push id is registered only when it is present and differs from
				// the saved one.
				if (!string.IsNullOrEmpty(devicePushId) && savedPushId != devicePushId)
				{
					savedPushId = devicePushId;
				}
				else
				{
					savedPushId = string.Empty;
				}
			}
				
			if (savedUserNo <= 0)
			{
				await this.RegisterUser();
				savedUserNo = GetSavedUserNo();

				// A newly registered Android user also has the device id sent to the server, once
				// per backup store.
				if (!isIOS)
				{
					if (savedUserNo > 0)
					{
						string savedAndroidId = PCLHelper.LoadFromBackup("SavedAndroidId");
						if (string.IsNullOrEmpty(savedAndroidId))
						{
							string deviceAndroidId = device.GetAndroidId();

							if (deviceAndroidId != null)
							{
								if (await this.SaveDevice(savedUserNo, deviceAndroidId, GetSavedDeviceId()))
								{
									PCLHelper.SaveToBackup("SavedAndroidId", deviceAndroidId);
								}
							}
						}
					}
				}
			}

			if (savedUserNo > 0)
			{
				if (!string.IsNullOrEmpty(savedPushId))
				{
					if (isIOS)
					{
						await this.RegisterPushId(savedPushId, PushTypes.APNS);
					}
					else
					{
						await this.RegisterPushId(savedPushId, PushTypes.GCM);
					}
				}

				// Refreshes the alarm counter so HasNewAlarm is current once startup finishes.
				await this.LoadLastHistoryNo();
			}

			return savedUserNo;
		}
		/// <summary>
		/// Refreshes the latest history number and reports whether it is ahead of the checked one,
		/// optionally showing a toast.
		/// </summary>
		public async Task<bool> OnAlarm(bool showPopup = true)
		{
			await this.LoadLastHistoryNo();

			if (HasNewAlarm)
			{
				if (showPopup)
				{
					device.ShowToast(GetLocalString("new_alarm"));
				}

				return true;
			}

			return false;
		}
		/// <summary>
		/// Every exception is swallowed and a null response leaves the stored value as it was, so a
		/// failed refresh keeps the old counter.
		/// </summary>
		public async Task LoadLastHistoryNo()
		{
			try
			{
				LastHistoryNoRequest requestBody = new LastHistoryNoRequest()
				{
					UserNo = GetSavedUserNo()
				};

				string text = MakeRequestText(requestBody, false);
				SimpleResponse simpleResponse = await OtakuClient2.Request<SimpleResponse>("LastHistoryNo.102", text, CancellationToken.None);

				if (simpleResponse != null)
				{
					// The server returns the latest history number in ResultCode.
					LastHistoryNo = simpleResponse.ResultCode;
				}
			}
			catch (Exception)
			{
			}
		}

		public long LastHistoryNo
		{
			get
			{
				return Load<long>("LastHistoryNo");
			}
			set
			{
				Save("LastHistoryNo", value);
			}
		}

		public long CheckedHistoryNo
		{
			get
			{
				return Load<long>("CheckedHistoryNo");
			}
			set
			{
				Save("CheckedHistoryNo", value);
			}
		}

		/// <summary>
		/// True while the server's latest number is above the last one marked as checked; setting
		/// CheckedHistoryNo to LastHistoryNo clears it.
		/// </summary>
		public bool HasNewAlarm
		{
			get
			{
				return LastHistoryNo > CheckedHistoryNo;
			}
		}

		/// <summary>
		/// Defaults to on when nothing is stored, as does AlarmVibrateOn.
		/// </summary>
		public bool AlarmSoundOn
		{
			get
			{
				return Load<bool>("AlarmSoundOn", true);
			}
			set
			{
				Save("AlarmSoundOn", value);
			}
		}

		public bool AlarmVibrateOn
		{
			get
			{
				return Load<bool>("AlarmVibrateOn", true);
			}
			set
			{
				Save("AlarmVibrateOn", value);
			}
		}
		#endregion

		#region SETTING-RESETREPORTLIST

		/// <summary>
		/// After a Yes, every non-empty report list is cleared and persisted. Returns true only
		/// when at least one list held entries; deletePostList is not touched.
		/// </summary>
		public async Task<bool> ResetReported()
		{
			string message = OtakuLocalStrings.GetString("confirm_reset_reported");

			bool result = false;

			var dialogResult = await this.device.ShowMessageBox(message, DialogButtons.YesNo);

			if (dialogResult == DialogResult.Yes)
			{
				if (reportedPostList.Count > 0)
				{
					reportedPostList.Clear();
					this.Save("ReportedPostList", reportedPostList);
					result = true;
				}

				if (reportedUserList.Count > 0)
				{
					reportedUserList.Clear();
					this.Save("ReportedUserList", reportedUserList);
					result = true;
				}

				if (reportedReplyList.Count > 0)
				{
					reportedReplyList.Clear();
					this.Save("ReportedReplyList", reportedReplyList);
					result = true;
				}

				if (reportedReplyUserList.Count > 0)
				{
					reportedReplyUserList.Clear();
					this.Save("ReportedReplyUserList", reportedReplyUserList);
					result = true;
				}
			}

			return result;
		}

		#endregion
	}
}
