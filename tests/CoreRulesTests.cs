/*
 * Checks the controller's local rules with no server listening: mention rewriting, relative dates
 * and like/reply counts, report filtering of posts, replies and alarms, the reset confirmation,
 * follow and like list limits, locale ids, room-name checks and the once-only version notice. Each
 * test starts a fresh device through Droid.Start, so saved lists and the controller's cached
 * statics begin empty. Droid.Answer answers the dialog on top, and Droid.Wait pumps the main loop
 * until an async call returns. Because no server runs, network calls fail at once, and the version
 * test relies on that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melvibex.PCLController;
using OtakusRoom;
using Xunit;

namespace OtakusRoom.Tests
{
	// The core's rules that the jobs rest on, with the helper library as the app registers it.
	public class CoreRulesTests
	{
		[Fact]
		public void MentionsDatesAndCountsAreLocalized()
		{
			// Start is called here only so the helper library and strings table are registered. An
			// @ followed by digits gains the Otaku prefix, so "@12" becomes "@Otaku12", while "@0"
			// and the non-numeric "@x" stay as typed.
			Droid.Start();
			Assert.Equal("hi @Otaku12 and @0 and @Otaku5\nbye @x", OtakuLocalStrings.ParseMention("hi @12 and @0 and @5\nbye @x"));

			var now = DateTime.UtcNow;
			// The half-unit offsets check that values round down: 3.5 days reads "3 days ago" and
			// 5.5 hours reads "5 hours ago". 90.5 minutes is still given in minutes as "90 mins",
			// and 10 seconds gives "moments ago".
			Assert.Equal("3 days ago", OtakuLocalStrings.LocalizedDate(now.AddDays(-3.5)));
			Assert.Equal("5 hours ago", OtakuLocalStrings.LocalizedDate(now.AddHours(-5.5)));
			Assert.Equal("90 mins ago", OtakuLocalStrings.LocalizedDate(now.AddMinutes(-90.5)));
			Assert.Equal("moments ago", OtakuLocalStrings.LocalizedDate(now.AddSeconds(-10)));

			// Each count picks its own singular or plural, and two spaces follow the like part.
			// With zero replies that separator stays, as in "1 like  "; zero likes drops the like
			// part, and both zero give the empty string.
			Assert.Equal("1 like  ", OtakuLocalStrings.LocalizedLikeReplyText(1, 0));
			Assert.Equal("2 likes  3 replies", OtakuLocalStrings.LocalizedLikeReplyText(2, 3));
			Assert.Equal("1 reply", OtakuLocalStrings.LocalizedLikeReplyText(0, 1));
			Assert.Equal(string.Empty, OtakuLocalStrings.LocalizedLikeReplyText(0, 0));
		}

		[Fact]
		public void ReportsHideFromListsAndAreKeptOnce()
		{
			// A fresh device has saved user number 0, the same writer number the own post carries
			// below.
			var controller = new OtakuController(Droid.Start());
			Assert.Equal(0, controller.GetSavedUserNo());
			var own = new OtakuContent() { BoardNo = 9001, WriterNo = 0 };
			var post = new OtakuContent() { BoardNo = 9002, WriterNo = 801 };
			var byUser = new OtakuContent() { BoardNo = 9003, WriterNo = 802 };
			var other = new OtakuContent() { BoardNo = 9004, WriterNo = 803 };

			// ContinueWith turns each report task into a Task<int> so Droid.Wait can pump it; the
			// 0 it yields is ignored.
			Droid.Wait(controller.ReportPosting(own).ContinueWith(t => 0));
			Droid.Wait(controller.ReportPosting(post).ContinueWith(t => 0));
			Droid.Wait(controller.ReportPosting(post).ContinueWith(t => 0));
			Droid.Wait(controller.ReportUser(byUser).ContinueWith(t => 0));
			// The expected list drops 9002 as a reported post, and both 9003 and 9005 because
			// writer 802 was reported through byUser. Own post 9001 stays although it was
			// reported; its writer matches the saved user 0.
			var shown = controller.FilterList(new List<OtakuContent>() { own, post, byUser, new OtakuContent() { BoardNo = 9005, WriterNo = 802 }, other });
			Assert.Equal(new long[] { 9001, 9004 }, shown.Select(c => c.BoardNo));
			// Reporting 9002 twice leaves exactly one entry in the persisted ReportedPostList.
			Assert.Single(PCLHelper.Load<List<long>>("ReportedPostList"), board => board == 9002L);

			var reply = new OtakuReply() { BoardNo = 9004, ReplyNo = 77, WriterNo = 804 };
			var replyByUser = new OtakuReply() { BoardNo = 9004, ReplyNo = 78, WriterNo = 805 };
			Droid.Wait(controller.ReportReply(reply).ContinueWith(t => 0));
			Droid.Wait(controller.ReportReplyUser(replyByUser).ContinueWith(t => 0));
			// Reply 77 goes as a reported reply, and 78 and 79 go because writer 805 was reported
			// through replyByUser, so only 80 from writer 806 remains.
			var replies = controller.FilterReplyList(new List<OtakuReply>() { reply, replyByUser, new OtakuReply() { ReplyNo = 79, WriterNo = 805 }, new OtakuReply() { ReplyNo = 80, WriterNo = 806 } });
			Assert.Equal(new long[] { 80 }, replies.Select(r => r.ReplyNo));

			var alarms = controller.FilterAlarmList(new List<OtakuHistory>() {
				new OtakuHistory() { How = HistoryHow.Reply, What = 77, Who = 1 },
				new OtakuHistory() { How = HistoryHow.Reply, What = 90, Who = 805 },
				new OtakuHistory() { How = HistoryHow.Write, What = 9002, Who = 1 },
				new OtakuHistory() { How = HistoryHow.Write, What = 91, Who = 802 },
				new OtakuHistory() { How = HistoryHow.Like, What = 9002, Who = 802 },
				new OtakuHistory() { How = HistoryHow.Reply, What = 92, Who = 1 } });
			// Only one alarm about board 9002 and the reply alarm 92 from user 1 survive. The rest
			// name reported reply 77 or come from reported writers 805 or 802.
			Assert.Equal(new long[] { 9002, 92 }, alarms.Select(h => h.What));
		}

		[Fact]
		public void ResetReportedAsksFirstThenShowsEverythingAgain()
		{
			var controller = new OtakuController(Droid.Start());
			var post = new OtakuContent() { BoardNo = 9102, WriterNo = 811 };
			Droid.Wait(controller.ReportPosting(post).ContinueWith(t => 0));

			// The confirmation dialog opens before the task completes, and Answer pumps until it
			// shows. Button 1 makes the task false and keeps the reported list, so the post stays
			// hidden.
			var no = controller.ResetReported();
			Assert.Equal(PCLLocal.GetString("confirm_reset_reported"), Droid.Answer(1));
			Assert.False(Droid.Wait(no));
			Assert.Empty(controller.FilterList(new List<OtakuContent>() { post }));

			// Button 0 confirms: the task is true and the list is cleared, so the same post shows
			// again.
			var yes = controller.ResetReported();
			Droid.Answer(0);
			Assert.True(Droid.Wait(yes));
			Assert.Single(controller.FilterList(new List<OtakuContent>() { post }));
		}

		[Fact]
		public void LikeFollowAndMuteListsKeepTheirLimits()
		{
			var controller = new OtakuController(Droid.Start());
			// followRoomList is static and outlives controllers, so it is emptied first. ToList
			// copies it because UnFollow changes the list inside the loop.
			foreach (var room in OtakuController.followRoomList.ToList())
				OtakuController.UnFollow(room);
			for (int room = 1; room <= 20; room++)
			{
				Assert.True(OtakuController.CanFollowMore());
				OtakuController.Follow(room);
			}
			// Following room 20 a second time adds no duplicate: the saved FollowList stays at 20,
			// and 20 is the limit.
			OtakuController.Follow(20);
			Assert.False(OtakuController.CanFollowMore());
			Assert.Equal(20, PCLHelper.Load<List<int>>("FollowList").Count);
			// Unfollowing one room frees a slot again.
			OtakuController.UnFollow(7);
			Assert.False(OtakuController.CheckThisFollow(7));
			Assert.True(OtakuController.CanFollowMore());

			// This saves 1001 likes; the list keeps 1000, dropping the oldest, so 100000 is gone
			// and 101000 is kept.
			for (long board = 100000; board <= 101000; board++)
				OtakuController.SaveLike(board);
			Assert.False(OtakuController.CheckThisLike(100000));
			Assert.True(OtakuController.CheckThisLike(101000));
			Assert.Equal(1000, PCLHelper.Load<List<long>>("OtakuKeyNamesLikeList").Count);

			// Board 5 is not muted, so the toggle offers the mute text.
			Assert.Equal(PCLLocal.GetString("mute_board"), controller.ToggleMuteBoardText(5));
		}

		[Fact]
		public void LocaleIdsMatchTheTimelines()
		{
			// Korean and Japanese devices get their own timelines, and any other locale, French
			// here, falls back to World.
			Assert.Equal(OtakuTimeLine.LocaleIdFor(OtakuTimeLine.Korea), new OtakuController(Droid.Start("ko", "KR")).GetLocaleId());
			Assert.Equal(OtakuTimeLine.LocaleIdFor(OtakuTimeLine.Japan), new OtakuController(Droid.Start("ja", "JP")).GetLocaleId());
			Assert.Equal(OtakuTimeLine.LocaleIdFor(OtakuTimeLine.World), new OtakuController(Droid.Start("fr", "FR")).GetLocaleId());
		}

		[Fact]
		public void RoomNamesWithSpecialCharactersAreRefused()
		{
			// Letters in any script, digits and spaces pass, while a hyphen or percent sign counts
			// as special.
			var controller = new OtakuController(Droid.Start());
			Assert.False(controller.HasSpecialCharacters("ANIME 2015"));
			Assert.False(controller.HasSpecialCharacters("한국어"));
			Assert.True(controller.HasSpecialCharacters("A-B"));
			Assert.True(controller.HasSpecialCharacters("50%"));
		}

		[Fact]
		public void ANewClientVersionShowsItsNoticeOnce()
		{
			var controller = new OtakuController(Droid.Start());
			// With no server, Loading shows error_connect and yields 0, but it still stores the
			// running client version as SavedClientVersion.
			var loading = controller.Loading();
			Assert.Equal(PCLLocal.GetString("error_connect"), Droid.Answer(0));
			Assert.Equal(0, Droid.Wait(loading));
			Assert.Equal(PCLDevice.GetClientVersion(), PCLHelper.Load("SavedClientVersion"));

			// The first check after that store shows version_intro_update and returns true; the
			// next returns false.
			Assert.True(controller.CheckNewVersion());
			Assert.Equal(PCLLocal.GetString("version_intro_update"), Droid.Answer(0));
			Assert.False(controller.CheckNewVersion());

			// A second Loading with the same version does not bring the notice back.
			loading = controller.Loading();
			Droid.Answer(0);
			Droid.Wait(loading);
			Assert.False(controller.CheckNewVersion());
		}
	}
}
