/*
 * Each test opens a server with Droid.Server in a using block, seeds posts or replies through
 * separately signed-in controllers, then launches the app and drives its screens through the
 * AppScreen helpers. The assertions check both what the list rows show and what the server
 * recorded in Contents, Histories, Users or DeletedBoards. The helpers here act on whatever screen
 * the previous step left open: OthersPost ends inside room 2198, and ReplyMenu and Menu act on
 * rows of the list currently shown.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Melvibex.PCLController;
using OtakuServerStandIn;
using Xunit;
using static OtakusRoom.Tests.AppScreen;

namespace OtakusRoom.Tests
{
	// Likes, follows, shares, mutes, reports, deletes, translation and copying, from the app's screens.
	public class AppActionsTests
	{
		// another device writes in the operators' room; the app starts and enters it
		static OtakuController OthersPost(params string[] texts)
		{
			// The writer signs in before Launch, which calls Droid.NewDevice, so the seeded posts
			// come from this controller's user rather than from the app's own.
			var other = Droid.SignIn();
			other.EnterRoom(2198, "운영자");
			// MakeContent gives a board number through Droid.Wait, and a value above zero is taken
			// as a stored post.
			foreach (var text in texts)
				Assert.True(Droid.Wait(other.MakeContent(text, new List<string>())) > 0);
			Launch();
			EnterOperators();
			return other;
		}

		// the "..." button of a reply row
		static void ReplyMenu(int row)
		{
			// The button is found by position, so this depends on the reply cell keeping it as the
			// seventh child; row 0 of a post's list is the post itself, so replies start at row 1.
			Row(row).FindViewById<ViewGroup>(Resource.Id.ReplyCell).GetChildAt(6).PerformClick();
		}

		/// <summary>
		/// The result is the dialog's message, or its items joined with '|' as Answer builds it, so
		/// callers split on '|' to read one item's label.
		/// </summary>
		static string Menu(int row, int item)
		{
			Current.OpenContextMenu(Row(row));
			return Answer(item);
		}

		[Fact]
		public void ALikeTurnsBoldCountsAndTellsTheWriter()
		{
			using (var server = Droid.Server())
			{
				var other = OthersPost("like me");
				// The like button starts plain and is expected to turn bold after one tap, with
				// the row's count text built by the same localizer with the arguments (1, 0).
				Assert.False(Row(0).FindViewById<Button>(Resource.Id.LikeButton).IsBold);
				TapInRow(0, Resource.Id.LikeButton);
				Assert.True(Row(0).FindViewById<Button>(Resource.Id.LikeButton).IsBold);
				Assert.Equal(OtakuLocalStrings.LocalizedLikeReplyText(1, 0), RowText(0, Resource.Id.LikeReplyText));
				// Single means one tap must record exactly one Like history for the post's writer,
				// not two.
				Assert.Single(server.Histories, h => h.UserNo == other.GetSavedUserNo() && h.How == HistoryHow.Like);
			}
		}

		[Fact]
		public void FollowingFromACellChangesTheHeartAndTheFollowTimeline()
		{
			using (var server = Droid.Server())
			{
				OthersPost("follow this room");
				// ToList iterates a copy, so UnFollow never runs while the static followRoomList
				// itself is being enumerated.
				foreach (var room in OtakuController.followRoomList.ToList())
					OtakuController.UnFollow(room);
				// Two Backs leave the room and the search screen, returning to the main screen
				// where "Rooms" is.
				Back();
				Back();
				TapText("Rooms");
				TapInRow(0, Resource.Id.FollowButton);
				Assert.Equal("drawable/follow", AndroidHost.ResourceName(Row(0).FindViewById<ImageView>(Resource.Id.FollowButton).DrawableId));
				Back();
				TapText("Follow");
				Assert.Equal("follow this room", RowText(0, Resource.Id.ContentText));
				Back();

				TapText("Rooms");
				TapInRow(0, Resource.Id.FollowButton);
				Assert.Equal("drawable/unfollow", AndroidHost.ResourceName(Row(0).FindViewById<ImageView>(Resource.Id.FollowButton).DrawableId));
				// Twenty follows are made through the controller so that the next heart tap is
				// expected to answer with the follow_limit dialog and leave room 2198 unfollowed.
				for (int room = 1; room <= 20; room++)
					OtakuController.Follow(room);
				TapInRow(0, Resource.Id.FollowButton);
				Assert.Equal(PCLLocal.GetString("follow_limit"), Answer(0));
				Assert.False(OtakuController.CheckThisFollow(2198));
				Back();
				TapText("Follow");
				// With room 2198 unfollowed, no row of the Follow timeline may carry its post.
				Assert.DoesNotContain("follow this room", Enumerable.Range(0, Rows).Select(i => RowText(i, Resource.Id.ContentText)));
			}
		}

		[Fact]
		public void ShareSendsThePostsLink()
		{
			using (var server = Droid.Server())
			{
				OthersPost("share me");
				TapInRow(0, Resource.Id.ShareButton);
				// The share is the last intent the app opened; its text must be ShareURL followed
				// by the board number of the server's only post.
				var intent = AndroidHost.OpenedIntents.Last();
				Assert.Equal(Intent.ActionSend, intent.Action);
				Assert.Equal(OtakuAddress.ShareURL + server.Contents.Single().BoardNo, intent.GetStringExtra(Intent.ExtraText));
			}
		}

		[Fact]
		public void AMutedPostSendsNoMoreAlarms()
		{
			using (var server = Droid.Server())
			{
				// The other user signs in before Launch but writes nothing until the app's own
				// post exists.
				var other = Droid.SignIn();
				Launch();
				EnterOperators();
				WritePost("my post");
				var me = server.Contents.Single().WriterNo;

				Assert.Equal(PCLLocal.GetString("mute_board"), Menu(0, 0).Split('|')[0]);
				var boardNo = server.Contents.Single().BoardNo;
				Assert.Contains(boardNo, server.Users[me].MutedBoards);
				// A reply from the other user to the muted post must then leave no history entry
				// for the app's user.
				Droid.Wait(other.MakeReply(boardNo, me, new List<int>(), "muted reply", null));
				Assert.DoesNotContain(server.Histories, h => h.UserNo == me);

				// After a restart the same menu item reads unmute_board, so the mute survives;
				// answering it empties MutedBoards again.
				Restart();
				EnterOperators();
				Assert.Equal(PCLLocal.GetString("unmute_board"), Menu(0, 0).Split('|')[0]);
				Assert.Empty(server.Users[me].MutedBoards);
			}
		}

		[Fact]
		public void ReportedPostsWritersAndRepliesAreHiddenAtOnceUntilReset()
		{
			using (var server = Droid.Server())
			{
				var other = OthersPost("post one", "post two");
				var third = Droid.SignIn();
				third.EnterRoom(2198, "운영자");
				// The third user's post is the newest, so rows read post three, post two, post
				// one; Launch runs again so the app starts after all posts and replies exist.
				Droid.Wait(third.MakeContent("post three", new List<string>()));
				var boardNo = server.Contents[0].BoardNo;
				Droid.Wait(other.MakeReply(boardNo, other.GetSavedUserNo(), new List<int>(), "reply a", null));
				Droid.Wait(third.MakeReply(boardNo, other.GetSavedUserNo(), new List<int>(), "reply b", null));
				Droid.Wait(other.MakeReply(boardNo, other.GetSavedUserNo(), new List<int>(), "reply c", null));
				Launch();
				EnterOperators();
				Assert.Equal(3, Rows);

				// Item 1 of the post menu on row 0 takes post three out at once, without a reload.
				Menu(0, 1);
				Assert.Equal(new[] { "post two", "post one" }, Enumerable.Range(0, Rows).Select(i => RowText(i, Resource.Id.ContentText)));
				// Row 1 is now post one, whose three replies plus the post itself make 4 rows.
				Item(1);
				Assert.Equal(4, Rows);
				// Item 0 on reply a takes that reply out, leaving reply b and reply c.
				ReplyMenu(1);
				Answer(0);
				Assert.Equal(new[] { "reply b", "reply c" }, Enumerable.Range(1, Rows - 1).Select(i => RowText(i, Resource.Id.ContentText)));
				// Item 1 on reply b, written by the third user, leaves only reply c by the other
				// writer.
				ReplyMenu(1);
				Answer(1);
				Assert.Equal(new[] { "reply c" }, Enumerable.Range(1, Rows - 1).Select(i => RowText(i, Resource.Id.ContentText)));
				Back();
				// Item 2 on post two empties the room, so post one, by the same writer, goes as
				// well.
				Menu(0, 2);
				Assert.Equal(0, Rows);

				Back();
				Back();
				TapText("Alarms");
				// The alarms screen's right button asks confirm_reset_reported; answering yes
				// brings all three posts back.
				Tap(Resource.Id.RightButton);
				Assert.Equal(PCLLocal.GetString("confirm_reset_reported"), Answer(0));
				Back();
				EnterOperators();
				Assert.Equal(3, Rows);
			}
		}

		[Fact]
		public void TheWriterDeletesAPostAndAReplyAfterYes()
		{
			using (var server = Droid.Server())
			{
				Launch();
				EnterOperators();
				WritePost("going soon");

				// The post is opened and a reply uploaded, giving 2 rows: the post and the reply.
				Item(0);
				Type("my reply");
				Tap(Resource.Id.upload);
				Assert.Equal(2, Rows);
				// Reply menu item 0 asks confirm_delete; answering 1 keeps the reply, so the count
				// stays 2, while answering 0 removes it.
				ReplyMenu(1);
				Answer(0);
				Assert.Equal(PCLLocal.GetString("confirm_delete"), Answer(1));
				Assert.Equal(2, Rows);
				ReplyMenu(1);
				Answer(0);
				Answer(0);
				Assert.Equal(1, Rows);
				Back();

				// On the room list, item 1 of the post's menu is delete_post, with the same
				// question; after yes the room is empty and the server holds one deleted board.
				Assert.Equal(PCLLocal.GetString("delete_post"), Menu(0, 1).Split('|')[1]);
				Assert.Equal(PCLLocal.GetString("confirm_delete"), Answer(1));
				Assert.Equal(1, Rows);
				Menu(0, 1);
				Answer(0);
				Assert.Equal(0, Rows);
				Assert.Single(server.DeletedBoards);
			}
		}

		[Fact]
		public void ARepliesTextIsTranslatedBackAndCopied()
		{
			using (var server = Droid.Server())
			{
				var other = OthersPost("hello");
				Droid.Wait(other.MakeReply(server.Contents[0].BoardNo, other.GetSavedUserNo(), new List<int>(), "good morning", null));
				Droid.Wait(other.MakeReply(server.Contents[0].BoardNo, other.GetSavedUserNo(), new List<int>(), "good night", null));
				Item(0);
				ReplyMenu(1);
				// Reply menu item 3 is translate, and the test server's translation is expected to
				// come back prefixed with "[en] ".
				Assert.Equal(PCLLocal.GetString("translate"), Answer(3).Split('|')[3]);
				Assert.Equal("[en] good morning", RowText(1, Resource.Id.ContentText));
				ReplyMenu(1);
				// Choosing item 3 again shows the original text, and item 2 copies the shown text
				// to the clipboard.
				Answer(3);
				Assert.Equal("good morning", RowText(1, Resource.Id.ContentText));
				ReplyMenu(1);
				Answer(2);
				Assert.Equal("good morning", AndroidHost.Clipboard);

				// the translator is down: the reply stays as it was and the request failure shows
				server.Stop();
				// Row 2 is "good night", which has not been translated yet; the failure dialog is
				// answered, and after that no dialog may remain open.
				ReplyMenu(2);
				Answer(3);
				Assert.Equal(PCLLocal.GetString("error_request"), Answer(0));
				Assert.Equal("good night", RowText(2, Resource.Id.ContentText));
				Assert.Empty(AndroidHost.Dialogs);
			}
		}
	}
}
