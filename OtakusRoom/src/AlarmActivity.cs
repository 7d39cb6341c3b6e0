/*
 * Shows the alarm history in a list, reusing OtakuActivity's refresh and load-more flow by
 * supplying a HistoryAdapter and the two loaders it calls. RefreshAsync fetches the newest page
 * and records the newest HistoryNo on the controller. If the screen was opened with the
 * AutoShowMark extra, it also opens the first entry once. LoadMoreAsync pages on from the last
 * HistoryNo shown. The sound and vibrate buttons flip controller settings and mirror them as
 * ON/OFF labels.
 */
using System;
using System.Linq;
using System.Text;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using Android.Content;
using Melvibex.PCLController;
using Android.Util;
using Android.Net;
using Android.Runtime;
using Android.Support.V4.Widget;
using System.Threading.Tasks;
using Android.Views;
using Android.Preferences;
using Java.Interop;

namespace OtakusRoom
{
	[Activity(LaunchMode = Android.Content.PM.LaunchMode.SingleTop, ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode=SoftInput.StateAlwaysHidden)]
	public class AlarmActivity : OtakuActivity
	{
		TextView emptyAlarm;

		TextView soundMark;
		TextView vibrateMark;
		bool autoShow;

		/// <summary>
		/// Builds the content descriptor for a list position from the history entry at that index.
		/// </summary>
		protected override OtakuContent ContentAtIndex(int index)
		{
			var item = historyAdapter[index];
			return new OtakuContent()
			{
				BoardNo = item.What,
				RoomNo = item.Where,
				RoomName = item.RoomName
			};
		}

		protected override BaseAdapter CreateAdapter()
		{
			return new HistoryAdapter(otakuController, Resource.Layout.HistoryCell);
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.Alarm);
			emptyAlarm = FindViewById<TextView>(Resource.Id.EmptyAlarm);
			emptyAlarm.Text = GetLocalString("empty_alarm");

			BindText("alarm_setting");
			BindText("alarm_vibrate");
			BindText("alarm_sound");

			soundMark = FindViewById<TextView>(Resource.Id.SoundMark);

			soundMark.Text = (otakuController.AlarmSoundOn ? "ON": "OFF");
			vibrateMark = FindViewById<TextView>(Resource.Id.VibrateMark);
			vibrateMark.Text = (otakuController.AlarmVibrateOn ? "ON": "OFF");

			navigationBar.Text = GetLocalString("title_alarm");
			navigationBar.RightButton.Text = OtakuLocalStrings.GetString("reset_reported");
			navigationBar.RightButton.Click += (sender, e) => 
			{
				ResetReportedClicked();
			};

			// The extra is read only on a fresh start; a recreated activity leaves autoShow false,
			// so the first entry is not opened a second time.
			if (bundle == null)
			{
				autoShow = Intent.GetBooleanExtra("AutoShowMark", false);
			}


		}

		void ResetReportedClicked()
		{
			SafeButtonHandler(async () =>
			{
				if (await otakuController.ResetReported())
				{
					OnPullToRefresh(false);
				}
			});
		}

		protected override async Task RefreshAsync()
		{
			// Int64.MaxValue as the bound fetches from the top of the list; LoadMoreAsync passes
			// the last shown HistoryNo instead to get the next page.
			var data = await this.otakuController.LoadAlarmList(1, Int64.MaxValue);
			if (data != null && data.Count > 0)
			{
				// Records the first entry's HistoryNo on the controller. A null or empty result
				// leaves the previous rows, the empty label and autoShow unchanged.
				otakuController.CheckedHistoryNo = data[0].HistoryNo;
				historyAdapter.Refresh(data);
				emptyAlarm.Visibility = ViewStates.Gone;
				if (autoShow)
				{
					// Cleared before opening so that later refreshes do not reopen the first
					// entry.
					autoShow = false;
					OnItemClick(0);
				}
			}
		}

		protected override async Task LoadMoreAsync()
		{
			// Requires at least one row, because the entry at index Count - 1 supplies the paging
			// key.
			var lastHistory = historyAdapter[(historyAdapter.Count - 1)];
			var data = await this.otakuController.LoadAlarmList(1, lastHistory.HistoryNo);
			if (data != null && data.Count > 0)
			{
				historyAdapter.Append(data);
			}
		}

		protected override void OnItemClick(int position)
		{
			var history = historyAdapter[position];
			// A checked entry is unchecked locally and opened through the alarm path with its
			// HistoryNo; an unchecked one is opened by board number only.
			if (history.CheckMark)
			{
				history.CheckMark = false;
				this.ShowContentFromAlarm(history.What, history.HistoryNo);
			}
			else
			{
				this.ShowContent(history.What);
			}
		}

		/// <summary>
		/// Export lets the layout's onClick attribute reach this method by name.
		/// </summary>
		[Export]
		public void VibrateButtonClicked(View view)
		{
			otakuController.AlarmVibrateOn = !otakuController.AlarmVibrateOn;
			vibrateMark.Text = (otakuController.AlarmVibrateOn ? "ON" : "OFF");
		}

		[Export]
		public void SoundButtonClicked(View view)
		{
			otakuController.AlarmSoundOn = !otakuController.AlarmSoundOn;
			soundMark.Text = (otakuController.AlarmSoundOn ? "ON" : "OFF");
		}

	}
}
