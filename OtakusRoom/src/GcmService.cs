/*
 * Handles Google Cloud Messaging callbacks in two services. When the instance ID token refreshes,
 * the saved push id is removed from the default shared preferences. When a push arrives, a
 * notification is posted whose tap opens MainActivity with the message's OtakuPushData payload.
 * Sound and vibration for that notification follow string preferences. A local GCMIntent broadcast
 * is then sent so that an open screen can react.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Gms.Gcm;
using Android.Support.V4.App;
using Android.Util;
using Android.Support.V4.Content;
using Android.Gms.Gcm.Iid;
using Android.Preferences;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Melvibex.PCLController;

namespace OtakusRoom
{
	[Android.App.Service(Exported = false), Android.App.IntentFilter(new String[] { "com.google.android.gms.iid.InstanceID" })]
	public class GcmTokenService : InstanceIDListenerService
	{
		public override void OnTokenRefresh()
		{

			var pref = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
			var prefEdit = pref.Edit();
			// Removing the key means any later read of SavedPushId finds it missing after a token
			// change.
			prefEdit.Remove("SavedPushId");
			prefEdit.Commit();
		}
	}


	[Android.App.Service(Exported = false), Android.App.IntentFilter(new[] { "com.google.android.c2dm.intent.RECEIVE" })]
	public class GcmMessageService : GcmListenerService
	{
		public override void OnMessageReceived(string from, Bundle data)
		{
			MakeNotification(data);
		}

		bool AlarmSoundOn
		{
			get
			{
				ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext);
				// The value is stored as a string and tested with Contains, so a missing key
				// counts as on, as does any stored value containing "true".
				string soundValue = preferences.GetString("AlarmSoundOn", "true");
				return soundValue.Contains("true");
			}
		}

		bool AlarmVibrateOn
		{
			get
			{
				ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(ApplicationContext);
				string vibrateValue = preferences.GetString("AlarmVibrateOn", "true");
				return vibrateValue.Contains("true");
			}
		}

		void MakeNotification(Bundle data)
		{
			Intent intent = new Intent(this, typeof(MainActivity));
			// Request code 0 with UpdateCurrent reuses one pending intent and replaces its extras,
			// so a tap always delivers the latest payload.
			intent.AddFlags(ActivityFlags.ClearTop);
			intent.PutExtra("OtakuPushData", data.GetString("OtakuPushData"));
			PendingIntent pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.UpdateCurrent);

			NotificationCompat.Builder builder = new NotificationCompat.Builder(this);
			int defaults = 0;
			if (AlarmSoundOn)
			{
				defaults |= NotificationCompat.DefaultSound;
			}
			if (AlarmVibrateOn)
			{
				defaults |= NotificationCompat.DefaultVibrate;
			}
			// With both settings off, no defaults are requested, so the notification gets neither
			// the default sound nor vibration.
			if (defaults != 0)
			{
				builder.SetDefaults(defaults);
			}
			builder.SetAutoCancel(true);
			builder.SetSmallIcon(Resource.Drawable.icon);
			builder.SetContentTitle(this.ApplicationContext.GetString(Resource.String.app_name));
			builder.SetContentText(this.ApplicationContext.GetString(Resource.String.new_alarm));
			builder.SetContentIntent(pendingIntent);
			
			NotificationManager manager = this.GetSystemService(Context.NotificationService) as NotificationManager;
			// The fixed id 1 makes each new alarm replace the previous notification instead of
			// adding another.
			manager.Notify(1, builder.Build());
			LocalBroadcastManager lbm = LocalBroadcastManager.GetInstance(this);
			if (lbm != null)
			{
				// The broadcast stays within the app and carries only the action name, no data.
				lbm.SendBroadcast(new Intent("GCMIntent"));
			}
		}
	}
}
