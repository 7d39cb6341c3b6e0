/*
 * Covers the first start, the main screen's timelines, room search and a room's own list. Posts
 * are seeded before Launch by other controllers through Write, which enters a room and requires
 * each MakeContent to return a board number above zero. The app then reads them through its
 * screens, checked row by row with RowText, and the tests expect a first page of 20 rows that
 * ScrollToEnd extends.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Melvibex.PCLController;
using OtakuServerStandIn;
using Xunit;
using static OtakusRoom.Tests.AppScreen;

namespace OtakusRoom.Tests
{
	// Start, timelines, rooms and search, from the app's own screens.
	public class AppBrowseTests
	{
		// posts written by other devices before the app starts
		static void Write(OtakuController writer, int roomNo, string roomName, params string[] texts)
		{
			writer.EnterRoom(roomNo, roomName);
			foreach (var text in texts)
				Assert.True(Droid.Wait(writer.MakeContent(text, new List<string>())) > 0);
		}

		[Fact]
		public void StartAgreesRegistersOnceAndOpensTheScreens()
		{
			using (var server = Droid.Server(new ServerOptions() { Notice = "Welcome back." }))
			{
				// On a new device, the terms, the server notice and the version notice come in
				// this order, each shown only after the previous one is answered.
				Droid.NewDevice();
				AndroidHost.StartLauncher(typeof(MainActivity).Assembly);
				Assert.Equal(PCLLocal.GetString("eula"), Answer(0));
				Assert.Equal("Welcome back.", Answer(0));
				Assert.Equal(PCLLocal.GetString("version_intro_update"), Answer(0));
				// Agreeing registers exactly one user, already holding a push id.
				var user = server.Users.Values.Single();
				Assert.False(string.IsNullOrEmpty(user.PushId));

				AndroidHost.Reset();
				// Starting again after AndroidHost.Reset shows only the notice; there is no second
				// terms or version dialog, and the server still has one user.
				AndroidHost.StartLauncher(typeof(MainActivity).Assembly);
				Assert.Equal("Welcome back.", Answer(0));
				Assert.Empty(AndroidHost.Dialogs);
				Assert.Single(server.Users);

				TapText("Search rooms");
				Assert.IsType<SearchRoomActivity>(Current);
				Back();
				TapText("Alarms");
				Assert.IsType<AlarmActivity>(Current);
				Back();
				TapText("My page");
				Assert.IsType<UserTimelineActivity>(Current);
				// The user page's title is the localized name built from the app user's own
				// number.
				Assert.Equal(OtakuLocalStrings.LocalizedUserName(user.UserNo), Text(Resource.Id.TitleText));
				Back();
				Assert.IsType<MainActivity>(Current);
			}
		}

		[Fact]
		public void TimelinesShowTheirPostsAndLoadMore()
		{
			using (var server = Droid.Server())
			{
				// The Korean-language user writes two posts in room 2198 and likes "ko 1"; the
				// default-language user writes 22 posts in room 6392.
				var korean = Droid.SignIn("ko");
				Write(korean, 2198, "운영자", "ko 1", "ko 2");
				Assert.True(Droid.Wait(korean.MakeLike(server.Contents[0].BoardNo, server.Contents[0].WriterNo, "ko 1")));
				Write(Droid.SignIn(), 6392, "공지사항", Enumerable.Range(1, 22).Select(i => "en " + i).ToArray());
				foreach (var room in OtakuController.followRoomList.ToList())
					OtakuController.UnFollow(room);

				Launch();
				// Korea shows both Korean posts newest first, and Japan shows none.
				TapText("Korea");
				Assert.Equal(new[] { "ko 2", "ko 1" }, Enumerable.Range(0, Rows).Select(i => RowText(i, Resource.Id.ContentText)));
				Back();
				TapText("Japan");
				Assert.Equal(0, Rows);
				Back();
				TapText("World");
				// World shows 20 rows, newest first; ScrollToEnd gives 24, the 22 English posts
				// plus the 2 Korean ones.
				Assert.Equal(20, Rows);
				Assert.Equal("en 22", RowText(0, Resource.Id.ContentText));
				ScrollToEnd();
				Assert.Equal(24, Rows);
				Back();
				TapText("Rooms");
				Assert.Equal(new[] { "공지사항", "운영자" }, Enumerable.Range(0, Rows).Select(i => RowText(i, Resource.Id.RoomName)));
				Back();
				// Hit lists only the liked post.
				TapText("Hit");
				Assert.Equal(new[] { "ko 1" }, Enumerable.Range(0, Rows).Select(i => RowText(i, Resource.Id.ContentText)));
				Back();
				TapText("Follow");
				// With nothing followed, Follow shows one row carrying the follow_empty text in
				// its room-name field.
				Assert.Equal(PCLLocal.GetString("follow_empty"), RowText(0, Resource.Id.RoomName));
				Back();

				TapText("Rooms");
				// Row 0 of Rooms is room 6392, so following it makes Follow show that room's
				// newest post.
				TapInRow(0, Resource.Id.FollowButton);
				Assert.Equal("drawable/follow", AndroidHost.ResourceName(Row(0).FindViewById<ImageView>(Resource.Id.FollowButton).DrawableId));
				Back();
				TapText("Follow");
				Assert.Equal(new[] { "en 22" }, Enumerable.Range(0, Rows).Select(i => RowText(i, Resource.Id.ContentText)));
			}
		}

		[Fact]
		public void SearchMakesAndEntersRoomsAndKeepsHistory()
		{
			using (var server = Droid.Server())
			{
				Launch();
				TapText("Search rooms");
				Assert.Equal(0, Rows);
				// The search text is shown uppercased, and with no such room, row 0 offers to make
				// it.
				Type("anime");
				Tap(Resource.Id.RightButton);
				Assert.Equal("ANIME", View<EditText>(Resource.Id.input).Text);
				Assert.Equal(OtakuLocalStrings.LocalizedMakeRoom("ANIME"), RowText(0, Resource.Id.RoomName));
				// Tapping the offer creates the room on the server and opens it empty.
				TapInRow(0, Resource.Id.RoomName);
				Assert.IsType<RoomActivity>(Current);
				Assert.Equal("ANIME", Text(Resource.Id.TitleText));
				Assert.Equal(ViewStates.Visible, View<TextView>(Resource.Id.EmptyRoom).Visibility);
				Assert.Contains("ANIME", server.Rooms.Values);
				Back();
				Back();

				TapText("Search rooms");
				// The searched name is kept as row 0 of the history until Clear history empties
				// the list.
				Assert.Equal("ANIME", RowText(0, Resource.Id.RoomName));
				TapText("Clear history");
				Assert.Equal(0, Rows);
				// The Notices and Operators shortcuts open the fixed rooms, checked by their
				// titles.
				TapText("Notices");
				Assert.Equal("공지사항", Text(Resource.Id.TitleText));
				Back();
				TapText("Operators");
				Assert.Equal("운영자", Text(Resource.Id.TitleText));
			}
		}

		[Fact]
		public void ARoomListsItsPostsRefreshesAndLoadsMore()
		{
			using (var server = Droid.Server())
			{
				var other = Droid.SignIn();
				// 25 posts: the first page shows 20, and after ScrollToEnd all 25 are shown, with
				// the oldest, post 1, at row 24.
				Write(other, 2198, "운영자", Enumerable.Range(1, 25).Select(i => "post " + i).ToArray());

				Launch();
				EnterOperators();
				Assert.Equal(ViewStates.Gone, View<TextView>(Resource.Id.EmptyRoom).Visibility);
				Assert.Equal(20, Rows);
				ScrollToEnd();
				Assert.Equal(25, Rows);
				Assert.Equal("post 1", RowText(24, Resource.Id.ContentText));

				Droid.Wait(other.MakeContent("post 26", new List<string>()));
				// Pulling reloads from the top: post 26 becomes row 0, and the list goes back to
				// one page of 20 rows.
				Pull();
				Assert.Equal("post 26", RowText(0, Resource.Id.ContentText));
				Assert.Equal(20, Rows);
			}
		}
	}
}
