// Stand-in for the Android host: the support library (v4), PullToRefresharp and PhotoView bindings.
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
	public class NotificationCompat
	{
		public const int DefaultSound = 1, DefaultVibrate = 2;

		public class Builder : Java.Lang.Object
		{
			readonly Notification n = new();
			public Builder(Context context) { }
			public Builder SetDefaults(int defaults) { n.Defaults = defaults; return this; }
			public Builder SetAutoCancel(bool autoCancel) { n.AutoCancel = autoCancel; return this; }
			public Builder SetSmallIcon(int icon) { n.SmallIcon = icon; return this; }
			public Builder SetContentTitle(string title) { n.Title = title; return this; }
			public Builder SetContentText(string text) { n.Text = text; return this; }
			public Builder SetContentIntent(PendingIntent intent) { n.ContentIntent = intent; return this; }
			public Notification Build() => new()
			{ Defaults = n.Defaults, AutoCancel = n.AutoCancel, SmallIcon = n.SmallIcon, Title = n.Title, Text = n.Text, ContentIntent = n.ContentIntent };
		}
	}
}

namespace Android.Support.V4.Content
{
	/// <summary>Delivers to the receivers registered for the intent's action, on the main loop.</summary>
	public class LocalBroadcastManager : Java.Lang.Object
	{
		static readonly LocalBroadcastManager instance = new();
		public static LocalBroadcastManager GetInstance(Context context) => instance;
		public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { lock (AndroidHost.receivers) AndroidHost.receivers.Add((receiver, filter)); }
		public void UnregisterReceiver(BroadcastReceiver receiver) { lock (AndroidHost.receivers) AndroidHost.receivers.RemoveAll(x => x.r == receiver); }
		public bool SendBroadcast(Intent intent)
		{
			BroadcastReceiver[] targets;
			// Only the filter's Action is compared with the intent's action, while Android's
			// LocalBroadcastManager matches an intent against all of a filter's actions,
			// categories and data.
			lock (AndroidHost.receivers) targets = AndroidHost.receivers.Where(x => x.f.Action == intent.Action).Select(x => x.r).ToArray();
			if (targets.Length == 0) return false;
			AndroidHost.Post(() => { foreach (var r in targets) r.OnReceive(AndroidHost.App, intent); });
			return true;
		}
	}
}

// Named in usings only.
namespace Android.Support.V4.Widget { internal class Placeholder { } }

namespace PullToRefresharp.Android.Widget
{
	/// <summary>A list the user pulls down to refresh (host: AndroidHost.Pull).</summary>
	public class ListView : global::Android.Widget.ListView
	{
		public ListView(Context context) : base(context) { }
		public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
		public event EventHandler RefreshActivated;
		/// <summary>Host: a refresh was pulled and not yet completed.</summary>
		public bool Refreshing { get; private set; }
		public void OnRefreshCompleted() => Refreshing = false;
		internal void Pull() { Refreshing = true; RefreshActivated?.Invoke(this, EventArgs.Empty); }
	}
}

namespace UK.CO.Senab.Photoview
{
	public class PhotoViewAttacher : Java.Lang.Object
	{
		readonly ImageView view;
		public PhotoViewAttacher(ImageView imageView) { view = imageView; }
		public void SetOnLongClickListener(View.IOnLongClickListener listener) => view.SetOnLongClickListener(listener);
		public void Cleanup() => view.SetOnLongClickListener(null);
	}
}
