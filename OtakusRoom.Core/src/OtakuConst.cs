/*
 * Holds the fixed strings and numbers the client shares: request names sent to the server,
 * persistent storage keys, server URLs, activity request codes and timeline kinds. Nearly
 * everything is a compile-time constant, so each value is built into every caller. OtakuTimeLine
 * is the only part with logic. It maps a timeline kind to a localized title and to a locale id.
 */
using System.Linq;
using System.Text;
using Melvibex.PCLController;

namespace OtakusRoom
{
	// request name (HTTP header)
	class ProtocolNames
	{
		/// <summary>
		/// Every request name here carries the same .102 suffix. The picture URLs in OtakuAddress
		/// spell out GetPicture.102 and UserPicture.102 as separate literals, so changing the
		/// suffix means editing both places.
		/// </summary>
		public const string MuteBoard = "MuteBoard.102";
		public const string SaveDevice = "SaveDevice.102";
		public const string RestoreDevice = "RestoreDevice.102";
		public const string RegisterUser = "RegisterUser.102";
		public const string CheckServer3 = "CheckServer3.102";
		public const string Listing = "Listing.102";
		public const string SearchRoom = "SearchRoom.102";
		public const string MakeRoom = "MakeRoom.102";
		public const string MakeContent = "MakeContent.102";
		public const string EditContent = "EditContent.102";
		public const string MakeReply = "MakeReply.102";
		public const string MakeLike = "MakeLike.102";
		public const string GetPicture = "GetPicture.102";
		public const string UserPicture = "UserPicture.102";
		public const string ReplyList = "ReplyList.102";
		public const string RefreshContent2 = "RefreshContent2.102";
		public const string ChangeProfileText = "ChangeProfileText.102";
		public const string HistoryList = "HistoryList.102";
		public const string RegisterPushId = "RegisterPushId.102";
		public const string LastHistoryNo = "LastHistoryNo.102";
		public const string RoomInfo = "RoomInfo.102";
		public const string ReportContent = "ReportContent.102";
		public const string ReportReply = "ReportReply.102";
		public const string ChangeUserPicture = "ChangeUserPicture.102";
		public const string DeleteContent = "DeleteContent.102";
		public const string DeleteReply = "DeleteReply.102";
		public const string FollowListing = "FollowListing.102";
	}

	/*
	 * 이밑에 적힌 string은 절대로 바꾸지 마세요. 바뀌면 기존에 used code가 망가져요,
	 * 
	 * NSUserDefaults, SharedPreferences
	 */
	public class OtakuKeyNames
	{
		/// <summary>
		/// Only the string values are written to storage. The constant names can be renamed freely,
		/// but a changed value no longer finds data saved under the old key. Entries marked
		/// deprecated keep their values for the same reason.
		/// </summary>
		public const string UserNo = "OtakuKeyNamesUserNo";
		public const string DeviceId = "OtakuKeyNamesDeviceId"; // deprecated
		public const string LastRoom = "OtakuKeyNamesLastRoom";
		public const string NickName = "OtakuKeyNamesNickName";
		public const string LikeList = "OtakuKeyNamesLikeList"; // deprecated
		public const string MuteList = "OtakuKeyNamesMuteList"; // deprecated
		public const string ScrollToBottom = "OtakuKeyNamesScrollToBottom";
		public const string BoardNo = "BoardNo"; // deprecated
		public const string LastWriteText = "LastWriteText";
		public const string PhotoFileName = "PhotoFileName"; // deprecated
		public const string RoomHistory = "RoomHistory"; // deprecated
		public const string SavedClientVersion = "SavedClientVersion";
		public const string SavedPushId = "SavedPushId";
		public const string SavedAndroidId = "SavedAndroidId";

		public const string GCMIntent = "GCMIntent";
		public const string OtakuPushData = "OtakuPushData";
		public const string HistoryNo = "HistoryNo";
		public const string LastHistoryNo = "LastHistoryNo";
		public const string CheckedHistoryNo = "CheckedHistoryNo";
		public const string AutoShowMark = "AutoShowMark";
		public const string AlarmSoundOn = "AlarmSoundOn";
		public const string AlarmVibrateOn = "AlarmVibrateOn";
		public const string NewVersionCheck = "NewVersionCheck";
		public const string BackupPreferenceName = "BackupPreferenceName";
		public const string SavedWriting = "SavedWriting";
		public const string LaunchedFromAPNS = "LaunchedFromAPNS";
		public const string SavedRoomNoForCrash = "SavedRoomNoForCrash";
		public const string SavedRoomNameForCrash = "SavedRoomNameForCrash";
		public const string SavedBoardNoForCrash = "SavedBoardNoForCrash";
		public const string CustomWebUrl = "CustomWebUrl";
		public const string EULAChecked = "EULAChecked";

		public const string ReportedUserList = "ReportedUserList";
		public const string ReportedReplyUserList = "ReportedReplyUserList";
		public const string ReportedPostList = "ReportedPostList";
		public const string ReportedReplyList = "ReportedReplyList";

		public const string TimelineKind = "TimelineKind";
		public const string FollowList = "FollowList";
		public const string EditTarget = "EditTarget";
		public const string SettingBundleClearCache = "SettingBundleClearCache";
	}

	public class OtakuAddress
	{
		public const string TestServerURL = "http://203.0.113.10:31253/";
		public const string RealServerURL = "http://board.service.example:31253/";
		/// <summary>
		/// The share and picture URLs below are built from RealServerURL directly, so pointing
		/// ServerURL at another server leaves them unchanged.
		/// </summary>
		public const string ServerURL = RealServerURL;
		/// <summary>
		/// Each of these ends in an open query parameter, which is completed by appending a value.
		/// The concatenation happens at compile time because every part is const.
		/// </summary>
		public const string ShareURL = RealServerURL + "SocialLink.102?bn=";
		public const string ContentPictureURL = RealServerURL + "GetPicture.102?key=";
		public const string UserPictureURL = RealServerURL + "UserPicture.102?key=";
	}

	public class OtakuRequestCode
	{
		/// <summary>
		/// The five codes are all distinct, so results for them can be told apart by code alone.
		/// </summary>
		public const int ImagePicker = 1000; // when starting image picker
		public const int GooglePlayServiceCheck = 1001; // when checking errors from google play service
		public const int EditContent = 2; // EditDialogActivity
		public const int WriteContent = 1; // WriteDialogActivity
		public const int ChangeNickname = 3; // ProfileDialogActivity
	}

	// don't use mode for now.
	public class OtakuTimeLine
	{
		public const int Korea = 1;
		public const int Japan = 2;
		public const int World = 3;
		public const int Room = 4;
		public const int Follow = 5;
		public const int Hit = 6;
		public const int User = 7;

		/// <summary>
		/// Compares kind against each constant in turn. Hit gets a fixed unlocalized label, while
		/// User and any unknown value yield an empty string rather than an error.
		/// </summary>
		public static string TitleFor(int kind) {
			if (kind == Korea)
				return PCLLocal.GetString ("timeline_korea");
			if (kind == Japan)
				return PCLLocal.GetString ("timeline_japan");
			if (kind == World)
				return PCLLocal.GetString ("timeline_world");
			if (kind == Room)
				return PCLLocal.GetString ("timeline_room");
			if (kind == Follow)
				return PCLLocal.GetString ("timeline_follow");
			if (kind == Hit)
				return "HIT";
			return string.Empty;
		}

		/// <summary>
		/// Only Korea and Japan have their own ids. Every other kind, including World, Room,
		/// Follow, Hit, User and out-of-range values, falls back to the last id. The numbers are
		/// returned as they are.
		/// </summary>
		public static int LocaleIdFor(int kind) {
			if (kind == Korea)
				return 28523;
			if (kind == Japan)
				return 24938;
			return 28261;
		}
	}
}
