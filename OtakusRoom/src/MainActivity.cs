/*
 * OnCreate builds the string table if needed, clears the profile folder, wires the alarm receiver
 * and calls Start. Start runs the agreement prompt, then controller Loading, then the version
 * check, and then opens any push that launched the app. The ready flag holds OnNewIntent and
 * OnResume back until Start has passed its checks. The "GCMIntent" local receiver is registered in
 * OnCreate and removed in OnDestroy. On each broadcast it lets the controller handle the alarm and
 * then updates the new-alarm mark.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Gcm;
using Android.Gms.Gcm.Iid;
using Android.OS;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using Java.Interop;
using Melvibex.PCLController;

namespace OtakusRoom
{
	// The launcher: the strings table, the agreement, the start-up checks, then the way to every screen.
	[Activity(MainLauncher = true, LaunchMode = Android.Content.PM.LaunchMode.SingleTop, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class MainActivity : OtakuActivity
	{
		/// <summary>
		/// Sender id passed to InstanceID.GetToken in LoadPushId.
		/// </summary>
		const string GcmSenderId = "<GCM_SENDER_ID>";
		TextView newAlarmMark;
		SimpleBroadcastReceiver alarmReceiver;
		bool ready;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			// Built only when the table is empty, so a relaunch in the same process keeps the
			// existing table.
			if (PCLLocal.localTable.Count == 0)
				PCLLocal.MakeTable(typeof(OtakuController).Assembly, PCLDevice.GetLanguage());
			OtakuAndroidHelper.ClearProfileFolder();

			SetContentView(Resource.Layout.Main);
			navigationBar.Text = GetString(Resource.String.app_name);
			navigationBar.RightButton.Visibility = ViewStates.Gone;
			newAlarmMark = FindViewById<TextView>(Resource.Id.NewAlarmMark);
			newAlarmMark.Text = GetLocalString("new_alarm");
			newAlarmMark.Visibility = ViewStates.Gone;

			alarmReceiver = new SimpleBroadcastReceiver(async () =>
			{
				await otakuController.OnAlarm();
				ShowAlarmMark();
			});
			LocalBroadcastManager.GetInstance(this).RegisterReceiver(alarmReceiver, new IntentFilter("GCMIntent"));

			// Intent is the one that launched the activity; later intents come through
			// OnNewIntent.
			Start(Intent);
		}

		async void Start(Intent intent)
		{
			if (!otakuController.EULAChecked)
			{
				// Any answer but Ok ends the screen before anything loads. Accepting sets
				// EULAChecked, and the prompt is skipped whenever that reads true.
				if (await otakuController.ShowLocalizedMessageBox("eula", DialogButtons.OkCancel) != DialogResult.Ok)
				{
					Finish();
					return;
				}
				otakuController.EULAChecked = true;
			}

			// A result of zero or less from Loading closes the app.
			if (await otakuController.Loading() <= 0)
			{
				Finish();
				return;
			}
			ready = true;
			otakuController.CheckNewVersion();
			ShowAlarmMark();
			OpenPush(intent);
		}

		protected override void OnNewIntent(Intent intent)
		{
			base.OnNewIntent(intent);
			// A push that arrives before Start has finished is not opened here.
			if (ready)
				OpenPush(intent);
		}

		// a push opens the alarms with their newest row shown
		void OpenPush(Intent intent)
		{
			if (intent == null || intent.GetStringExtra("OtakuPushData") == null)
				return;
			// The extra is removed so this same intent does not open the alarms a second time.
			intent.RemoveExtra("OtakuPushData");
			var alarm = new Intent(this, typeof(AlarmActivity));
			alarm.PutExtra("AutoShowMark", true);
			StartActivity(alarm);
		}

		protected override void OnResume()
		{
			base.OnResume();
			if (ready)
				ShowAlarmMark();
		}

		void ShowAlarmMark()
		{
			newAlarmMark.Visibility = otakuController.HasNewAlarm ? ViewStates.Visible : ViewStates.Gone;
		}

		public override Task<string> LoadPushId()
		{
			var context = ApplicationContext;
			// GetToken is run on a pool thread; only the application context is captured for it.
			return Task.Run(() => InstanceID.GetInstance(context).GetToken(GcmSenderId, GoogleCloudMessaging.InstanceIdScope, null));
		}

		protected override void OnDestroy()
		{
			LocalBroadcastManager.GetInstance(this).UnregisterReceiver(alarmReceiver);
			base.OnDestroy();
		}

		/// <summary>
		/// kind is one of the OtakuTimeLine values, passed on as the TimelineKind extra.
		/// </summary>
		void OpenTimeline(int kind)
		{
			var intent = new Intent(this, typeof(TimelineActivity));
			intent.PutExtra("TimelineKind", kind);
			StartActivity(intent);
		}

		/// <summary>
		/// Exported so that the layout's onClick attributes can call these methods by name.
		/// </summary>
		[Export]
		public void KoreaClicked(View view) { OpenTimeline(OtakuTimeLine.Korea); }

		[Export]
		public void JapanClicked(View view) { OpenTimeline(OtakuTimeLine.Japan); }

		[Export]
		public void WorldClicked(View view) { OpenTimeline(OtakuTimeLine.World); }

		[Export]
		public void RoomsClicked(View view) { OpenTimeline(OtakuTimeLine.Room); }

		[Export]
		public void FollowClicked(View view) { OpenTimeline(OtakuTimeLine.Follow); }

		[Export]
		public void HitClicked(View view) { OpenTimeline(OtakuTimeLine.Hit); }

		[Export]
		public void SearchClicked(View view) { StartActivity(typeof(SearchRoomActivity)); }

		[Export]
		public void AlarmClicked(View view) { StartActivity(typeof(AlarmActivity)); }

		[Export]
		public void UserClicked(View view) { StartActivity(typeof(UserTimelineActivity)); }
	}
}
