// Stand-in for the Android host: Android.App (activities, dialogs, notifications, services, backup).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public class ActivityAttribute : Attribute
	{
		public bool MainLauncher { get; set; }
		public LaunchMode LaunchMode { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ServiceAttribute : Attribute { public bool Exported { get; set; } }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions) { Actions = actions; }
		public string[] Actions { get; }
	}

	public enum Result { Canceled = 0, Ok = -1 }

	public class Application : ContextWrapper
	{
		public static new Context Context => AndroidHost.App;
	}

	public class Service : ContextWrapper { }

	public class Activity : ContextThemeWrapper
	{
		internal Activity caller;
		internal int requestCode = -1;
		internal Result resultCode = Result.Canceled;
		internal Intent resultData;
		internal bool resumed, stopped;
		readonly FrameLayout content;

		public Activity() { content = new FrameLayout(this); Window = new Window(content); }

		public Intent Intent { get; set; }
		public bool IsFinishing { get; private set; }
		public Window Window { get; }

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnStart() { }
		protected virtual void OnResume() { }
		protected virtual void OnPause() { }
		protected virtual void OnStop() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnNewIntent(Intent intent) { }
		protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
		public virtual void OnBackPressed() => Finish();
		public virtual bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e) => false;
		public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo) { }
		public virtual bool OnContextItemSelected(IMenuItem item) => false;

		/// <summary>
		/// The saved state passed to OnCreate is always null here, so every activity behaves as
		/// freshly started; Android passes the saved Bundle when it recreates an activity.
		/// </summary>
		internal void DoCreate() { OnCreate(null); OnStart(); }
		internal void DoResume() { if (stopped) { stopped = false; OnStart(); } OnResume(); resumed = true; }
		internal void DoPause() { resumed = false; OnPause(); }
		internal void DoStop() { stopped = true; OnStop(); }
		internal void DoDestroy() { IsFinishing = true; OnDestroy(); content.Detach(); }
		internal void DoNewIntent(Intent intent) => OnNewIntent(intent);
		internal void DoResult(int code, Result result, Intent data) => OnActivityResult(code, result, data);

		/// <summary>
		/// Always reports success; Android returns false for a feature it does not support.
		/// </summary>
		public bool RequestWindowFeature(WindowFeatures featureId) => true;
		public virtual void SetContentView(int layoutResID) { content.RemoveAllViews(); new LayoutInflater(this).Inflate(layoutResID, content, true); }
		public virtual void SetContentView(View view) { content.RemoveAllViews(); content.AddView(view); }
		public T FindViewById<T>(int id) where T : View => content.FindViewById<T>(id);
		public void RunOnUiThread(Action action) => AndroidHost.OnMain(action);

		public override void StartActivity(Intent intent) => AndroidHost.StartFrom(this, intent, -1);
		public void StartActivityForResult(Intent intent, int requestCode) => AndroidHost.StartFrom(this, intent, requestCode);
		public void StartActivityForResult(Type activityType, int requestCode) => StartActivityForResult(new Intent(this, activityType), requestCode);
		public void SetResult([GeneratedEnum] Result resultCode) => this.resultCode = resultCode;
		public void SetResult([GeneratedEnum] Result resultCode, Intent data) { this.resultCode = resultCode; resultData = data; }
		public virtual void Finish()
		{
			if (IsFinishing) return;
			IsFinishing = true;
			AndroidHost.Post(() => AndroidHost.Remove(this));
		}

		public void RegisterForContextMenu(View view) => view.ContextMenuRegistered = true;

		/// <summary>Shows the context menu of the registered view holding `view` (a list row gives its position) as a dialog.</summary>
		public void OpenContextMenu(View view)
		{
			View target = view, row = null;
			while (target != null && !target.ContextMenuRegistered) { row = target; target = target.Parent; }
			if (target == null) return;
			IContextMenuContextMenuInfo info = null;
			if (target is AdapterView list && row != null)
			{
				int pos = list.GetPositionForView(row);
				info = new AdapterView.AdapterContextMenuInfo(row, pos, list.Adapter?.GetItemId(pos) ?? 0);
			}
			var menu = new ContextMenu(info);
			OnCreateContextMenu(menu, target, info);
			if (menu.Items.Count == 0) return;
			var d = new AlertDialog.Builder(this).SetItems(menu.Items.Select(i => i.Title).ToArray(), (s, e) => OnContextItemSelected(menu.Items[e.Which])).Create();
			d.Show();
		}
	}

	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		internal readonly Activity Owner;
		internal bool Cancelable = true;
		public Dialog(Context context) { Context = context; Owner = context as Activity; }
		public Context Context { get; }
		/// <summary>Host: what the dialog shows.</summary>
		public string Title { get; protected set; }
		public string Message { get; protected set; }
		public string[] Items { get; internal set; }
		bool showing;
		public event EventHandler CancelEvent;
		public void SetCancelable(bool flag) => Cancelable = flag;
		public virtual Button GetButton(int whichButton) => null;
		public virtual void Show()
		{
			if (showing) return;
			showing = true;
			lock (AndroidHost.dialogs) { AndroidHost.dialogs.Add(this); if (!AndroidHost.openDialogs.Contains(this)) AndroidHost.openDialogs.Add(this); }
		}
		public void Dismiss()
		{
			lock (AndroidHost.dialogs) { showing = false; AndroidHost.dialogs.Remove(this); AndroidHost.openDialogs.Remove(this); }
		}
		public void Cancel() { CancelEvent?.Invoke(this, EventArgs.Empty); Dismiss(); }
		internal virtual void ClickItem(int which) { }
		public override string ToString() =>
			(Title != null ? "[" + Title + "] " : "") + Message
			+ (Items != null ? " {" + string.Join(" | ", Items.Select((t, i) => i + ": " + t)) + "}" : "")
			+ string.Concat(new[] { -1, -2, -3 }.Select(GetButton).Where(b => b != null).Select(b => " <" + b.Text + ">"));
	}

	public class AlertDialog : Dialog
	{
		readonly Dictionary<int, Button> buttons = new();
		EventHandler<DialogClickEventArgs> itemHandler;

		protected AlertDialog(Context context) : base(context)
		{
			if (!(this is ProgressDialog)) lock (AndroidHost.dialogs) AndroidHost.openDialogs.Add(this);
		}

		public void SetMessage(string message) => Message = message;
		public void SetButton(int whichButton, string text, IDialogInterfaceOnClickListener listener) =>
			AddButton(whichButton, text, (s, e) => listener?.OnClick(this, e.Which));
		public override Button GetButton(int whichButton) => buttons.TryGetValue(whichButton, out var b) ? b : null;

		void AddButton(int which, string text, EventHandler<DialogClickEventArgs> handler)
		{
			var b = new Button(Context) { Text = text };
			b.Click += (s, e) => { handler?.Invoke(this, new DialogClickEventArgs(which)); Dismiss(); };
			buttons[which] = b;
		}

		internal override void ClickItem(int which) { itemHandler?.Invoke(this, new DialogClickEventArgs(which)); Dismiss(); }

		public class Builder
		{
			readonly Context context;
			readonly List<Action<AlertDialog>> steps = new();
			public Builder(Context context) { this.context = context; }
			Builder Step(Action<AlertDialog> a) { steps.Add(a); return this; }
			public Builder SetMessage(string message) => Step(d => d.Message = message);
			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Step(d => d.AddButton(-1, text, handler));
			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Step(d => d.AddButton(-2, text, handler));
			public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) => Step(d => { d.Items = items; d.itemHandler = handler; });
			public AlertDialog Create() { var d = new AlertDialog(context); foreach (var s in steps) s(d); return d; }
			public AlertDialog Show() { var d = Create(); d.Show(); return d; }
		}
	}

	public class ProgressDialog : AlertDialog
	{
		public ProgressDialog(Context context) : base(context) { }
	}

	[Flags] public enum PendingIntentFlags { UpdateCurrent = 0x8000000, CancelCurrent = 0x10000000, OneShot = 0x40000000 }

	public class PendingIntent : Java.Lang.Object
	{
		/// <summary>Host: the intent it starts (AndroidHost.Launch).</summary>
		public Intent Intent { get; private set; }
		/// <summary>
		/// The request code and flags are ignored here; on Android they decide whether an existing
		/// PendingIntent is matched, reused or updated.
		/// </summary>
		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new() { Intent = intent };
	}

	/// <summary>Host-readable fields of a posted notification.</summary>
	public class Notification : Java.Lang.Object
	{
		public int Id, Defaults, SmallIcon;
		public string Title, Text;
		public bool AutoCancel;
		public PendingIntent ContentIntent;
		public bool Sound => (Defaults & 1) != 0;
		public bool Vibrate => (Defaults & 2) != 0;
		public override string ToString() => Title + ": " + Text + (Sound ? " (sound)" : "") + (Vibrate ? " (vibrate)" : "");
	}

	public class NotificationManager : Java.Lang.Object
	{
		public void Notify(int id, Notification notification) { notification.Id = id; AndroidHost.Notify(notification); }
	}
}

namespace Android.App.Backup
{
	public class BackupManager : Java.Lang.Object
	{
		public BackupManager(Context context) { }
		/// <summary>
		/// Runs a backup pass at once on the main loop; Android only schedules a backup for the
		/// system to run later.
		/// </summary>
		public void DataChanged()
		{
			System.Threading.Interlocked.Increment(ref AndroidHost.BackupDataChangedCount);
			AndroidHost.OnMain(BackupAgentHelper.Backup);
		}
	}

	public interface IBackupHelper { }

	public class SharedPreferencesBackupHelper : Java.Lang.Object, IBackupHelper
	{
		internal readonly string[] Groups;
		public SharedPreferencesBackupHelper(Context context, params string[] prefGroups) { Groups = prefGroups; }
	}

	public class BackupAgent : ContextWrapper { public virtual void OnCreate() { } }

	public class BackupAgentHelper : BackupAgent
	{
		readonly Dictionary<string, IBackupHelper> helpers = new();
		public void AddHelper(string keyPrefix, IBackupHelper helper) => helpers[keyPrefix] = helper;

		/// <summary>A backup pass: the manifest's backup agent copies the preference groups its helpers
		/// name into DataDir/backup.</summary>
		internal static void Backup()
		{
			var name = AndroidHost.BackupAgentName;
			var type = name == null ? null : AndroidHost.AppAssembly?.GetTypes().FirstOrDefault(t => string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase));
			if (!(type != null && Activator.CreateInstance(type) is BackupAgentHelper agent)) return;
			agent.OnCreate();
			var folder = System.IO.Path.Combine(AndroidHost.DataDir, "backup");
			System.IO.Directory.CreateDirectory(folder);
			foreach (var group in agent.helpers.Values.OfType<SharedPreferencesBackupHelper>().SelectMany(h => h.Groups))
			{
				var file = System.IO.Path.Combine(AndroidHost.DataDir, "shared_prefs", group + ".json");
				if (System.IO.File.Exists(file)) System.IO.File.Copy(file, System.IO.Path.Combine(folder, group + ".json"), true);
			}
		}
	}
}
