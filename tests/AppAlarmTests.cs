/*
 * Covers the alarm list, push notifications, push-token registration and version checks. Push
 * hands a payload of Type 0 to GcmMessageService through AndroidHost.DeliverPush, lets the app
 * settle and returns the newest notification, so its sound and vibrate flags can be checked. Alarm
 * rows are seeded by a second signed-in controller that likes or replies to the app user's own
 * post, and the tests read them on the Alarms screen and in the server's Histories.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Melvibex.PCLController;
using OtakuServerStandIn;
using Xunit;
using static OtakusRoom.Tests.AppScreen;

namespace OtakusRoom.Tests
{
	// Alarms, pushes and versions, from the app's screens.
	public class AppAlarmTests
	{
		static Notification Push()
		{
			AndroidHost.DeliverPush(typeof(GcmMessageService), new Dictionary<string, string>() { { "OtakuPushData", "{\"Type\":0}" } });
			Idle();
			return AndroidHost.Notifications.Last();
		}

		[Fact]
		public void AlarmsShowUnreadRowsOpenPostsLoadMoreAndKeepSettings()
		{
			using (var server = Droid.Server())
			{
				var other = Droid.SignIn();
				Launch();
				EnterOperators();
				WritePost("tell me");
				// Two Backs return to the main screen, where the new-alarm mark lives.
				Back();
				Back();
				var post = server.Contents.Single();
				// One like and 21 replies give the app's user 22 histories: the first page shows
				// 20 rows, and ScrollToEnd brings the count to 22.
				Droid.Wait(other.MakeLike(post.BoardNo, post.WriterNo, post.MessageText));
				for (int i = 1; i <= 21; i++)
					Droid.Wait(other.MakeReply(post.BoardNo, post.WriterNo, new List<int>(), "reply " + i, null));
				// Before any push the mark is hidden; the push makes it visible and shows the
				// new_alarm toast.
				Assert.Equal(ViewStates.Gone, View<TextView>(Resource.Id.NewAlarmMark).Visibility);

				var notification = Push();
				Assert.True(notification.Sound && notification.Vibrate);
				Assert.Equal(ViewStates.Visible, View<TextView>(Resource.Id.NewAlarmMark).Visibility);
				Assert.Contains(PCLLocal.GetString("new_alarm"), AndroidHost.Toasts);

				TapText("Alarms");
				Assert.Equal(20, Rows);
				// Row 0 is the newest history, a reply, and its unread background is AliceBlue;
				// row 21 is the oldest, the like.
				Assert.Equal(Color.AliceBlue.ToArgb(), Row(0).FindViewById<View>(Resource.Id.CellBackgroundLayer).BackgroundColor.ToArgb());
				Assert.Equal(OtakuLocalStrings.LocalizedHistoryWriter(other.GetSavedUserNo(), HistoryHow.Reply), RowText(0, Resource.Id.WriterName));
				ScrollToEnd();
				Assert.Equal(22, Rows);
				Assert.Equal(OtakuLocalStrings.LocalizedHistoryWriter(other.GetSavedUserNo(), HistoryHow.Like), RowText(21, Resource.Id.WriterName));

				// The newest history number is taken before opening row 0, so its server entry can
				// be found afterwards and its CheckMark is expected to be false.
				var newest = server.Histories.Max(h => h.HistoryNo);
				Item(0);
				Assert.IsType<ShowActivity>(Current);
				Assert.False(server.Histories.Single(h => h.HistoryNo == newest).CheckMark);
				Back();
				ScrollToEnd();
				// After coming back, the list still holds 22 rows and row 0's background has
				// turned white.
				Assert.Equal(22, Rows);
				Assert.Equal(Color.White.ToArgb(), Row(0).FindViewById<View>(Resource.Id.CellBackgroundLayer).BackgroundColor.ToArgb());

				// Sound is switched OFF; leaving the screen hides the mark, and the next push has
				// no sound but still vibrates.
				Tap(Resource.Id.SoundMark);
				Assert.Equal("OFF", Text(Resource.Id.SoundMark));
				Back();
				Assert.Equal(ViewStates.Gone, View<TextView>(Resource.Id.NewAlarmMark).Visibility);
				notification = Push();
				Assert.False(notification.Sound);
				Assert.True(notification.Vibrate);

				// Both settings read back after a restart: sound OFF, vibrate ON.
				Restart();
				TapText("Alarms");
				Assert.Equal("OFF", Text(Resource.Id.SoundMark));
				Assert.Equal("ON", Text(Resource.Id.VibrateMark));
			}
		}

		[Fact]
		public void APushOpensTheAlarmsAndShowsTheNewestRow()
		{
			using (var server = Droid.Server())
			{
				var other = Droid.SignIn();
				Launch();
				EnterOperators();
				WritePost("ping me");
				var post = server.Contents.Single();
				Droid.Wait(other.MakeReply(post.BoardNo, post.WriterNo, new List<int>(), "pong", null));

				// The notification's own intent opens the post with "pong" as its first reply, and
				// Back lands on the alarm list underneath.
				AndroidHost.Launch(Push().ContentIntent.Intent);
				Idle();
				Assert.IsType<ShowActivity>(Current);
				Assert.Equal("pong", RowText(1, Resource.Id.ContentText));
				Back();
				Assert.IsType<AlarmActivity>(Current);
			}
		}

		[Fact]
		public void ATokenRefreshRegistersTheNewPushIdAtTheNextStart()
		{
			using (var server = Droid.Server())
			{
				Launch();
				var user = server.Users.Values.Single();
				// The first PushId is the one registered at launch.
				var first = user.PushId;
				AndroidHost.RefreshToken(typeof(GcmTokenService));
				Idle();
				// A token refresh only clears SavedPushId to empty; the new id is expected to
				// reach the server at the next start.
				Assert.Equal(string.Empty, PCLSaver.Load("SavedPushId"));
				Restart();
				Assert.False(string.IsNullOrEmpty(user.PushId));
				Assert.NotEqual(first, user.PushId);
			}
		}

		[Fact]
		public void VersionsShowTheirNoticeOnceAndOldClientsAreSentToTheStore()
		{
			using (var server = Droid.Server())
			{
				// A new device without Launch, so the dialogs are answered by hand: the terms
				// first, then the version notice.
				Droid.NewDevice();
				AndroidHost.StartLauncher(typeof(MainActivity).Assembly);
				Answer(0);
				Assert.Equal(PCLLocal.GetString("version_intro_update"), Answer(0));
				// A new process on the same device sees the notice as already read, so no dialog
				// is shown.
				Droid.NewProcess();
				AndroidHost.StartLauncher(typeof(MainActivity).Assembly);
				Idle();
				Assert.Empty(AndroidHost.Dialogs);

				Droid.NewProcess();
				// A higher VersionName makes the same notice appear once more, with no terms
				// dialog before it.
				AndroidHost.VersionName = "1.1";
				AndroidHost.StartLauncher(typeof(MainActivity).Assembly);
				Assert.Equal(PCLLocal.GetString("version_intro_update"), Answer(0));
			}
			// A minimum client version of 2.0 is expected to be above the client's, so the app
			// shows checkserver_version, opens the store link and finishes all its activities.
			using (var server = Droid.Server(new ServerOptions() { MinimumClientVersion = "2.0" }))
			{
				Droid.NewDevice();
				AndroidHost.StartLauncher(typeof(MainActivity).Assembly);
				Answer(0);
				Assert.Equal(PCLLocal.GetString("checkserver_version"), Answer(0));
				Assert.StartsWith("https://play.google.com/store/apps/", AndroidHost.OpenedIntents.Last().DataString);
				Assert.Empty(AndroidHost.Activities);
			}
		}
	}
}
