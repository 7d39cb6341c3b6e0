// Stand-in for the Android host: the host side that tests and the example console drive.
//
// AndroidHost (namespace Android.Runtime), all static:
//   Settings, read from the environment by Reset() (and at first use), settable afterwards:
//     DataDir (ANDROID_DATA_DIR, "./android-data"), Language (ANDROID_LANGUAGE, "en"),
//     Country (ANDROID_COUNTRY, "US"), Model (ANDROID_MODEL), Fingerprint (ANDROID_FINGERPRINT),
//     AndroidId (ANDROID_ID, 16 hex chars from the machine name), SdkInt (ANDROID_SDK, 23),
//     ResourcesDir (ANDROID_RESOURCES_DIR, <app dir>/Resources), VersionName / PackageName / BackupAgentName
//     (AndroidManifest.xml beside the app, or Properties/AndroidManifest.xml; else "1.0" /
//     "com.example.app"), ListWindow (rows a list shows at once, 10).
//   void Reset()                       forget activities, dialogs, toasts, intents, notifications,
//                                      receivers, the main loop; re-read the settings.
//   Activity Start(Type activityType, Intent intent = null)   create + OnCreate/OnStart/OnResume.
//   Activity StartLauncher(Assembly app)                     the [Activity(MainLauncher = true)] one.
//   void Launch(Intent intent)         start an intent from outside (e.g. a notification's ContentIntent.Intent).
//   bool RunUntilIdle(int timeoutMs = 10000)   pump the main loop until its queue is empty and no
//                                      async void method runs, or those running are no more than the
//                                      open dialogs and picker (they wait for the host) and no HTTP
//                                      request is in flight; false on timeout.
//   void Post(Action action)           run on the main loop.
//   Activity CurrentActivity; IReadOnlyList<Activity> Activities (bottom first). The screen is
//                                      CurrentActivity.Window.DecorView (a view tree: Id, Visibility, Text, ...).
//   void Back()                        cancel the picker, else cancel the top dialog, else Back key.
//   void Key(Keycode code)             OnKeyDown on the current activity (Back falls to OnBackPressed).
//   IReadOnlyList<Dialog> Dialogs      dialogs showing over the current activity, top last: Title, Message, Items, GetButton(which).
//   void AnswerDialog(int which)       top dialog: item `which`, or for a dialog without items
//                                      0/-1 positive, 1/-2 negative, 2/-3 neutral.
//   void CancelDialog()                cancel the top dialog (back / touch outside).
//   Context menus: activity.OpenContextMenu(view) shows the menu as a dialog of items.
//   View Row(AbsListView list, int position)   scroll the row into the window and return its view.
//   void ClickItem(AbsListView list, int position)   tap a list row (ItemClick).
//   void Scroll(AbsListView list, int firstPosition)  scroll (int.MaxValue = to the end).
//   void Pull(PullToRefresharp.Android.Widget.ListView list)  scroll to the top and pull to refresh.
//   Intent PendingPick; void AnswerPick(string path)  the StartActivityForResult of a non-activity
//                                      intent (image picker): path null cancels.
//   IReadOnlyList<string> Toasts; IReadOnlyList<Intent> OpenedIntents (view/send/scan/other
//   non-activity intents); IReadOnlyList<Notification> Notifications; int BackupDataChangedCount (each change runs the manifest's backup agent, which copies its preference groups to DataDir/backup);
//   string Clipboard.
//   void DeliverPush(Type serviceType, IDictionary<string,string> data)   GcmListenerService.
//   void RefreshToken(Type serviceType)   InstanceIDListenerService.OnTokenRefresh (new token).
//   string ResourceName(int id)        "kind/name" of an app resource id (e.g. "drawable/follow").
// The host acts through the views themselves (View.PerformClick / PerformLongClick, TextView.Text,
// TextView.OnEditorAction) and reads host-only fields: TextView.IsBold, CurrentTextColor,
// View.BackgroundColor, ImageView.Bitmap / DrawableId, Dialog.Title / Message / Items,
// Notification fields, PendingIntent.Intent, PullToRefresharp ListView.Refreshing.
// Every host call installs the main loop on the calling thread; don't block that thread on async
// work that captured it (e.g. stopping an in-process server there: use Task.Run).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.Runtime
{
	public static class ResourceIdManager { public static void UpdateIdValues() { } }

	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public class GeneratedEnumAttribute : Attribute { }

	/// <summary>The main thread's looper: one queue, counting running async void methods.</summary>
	sealed class MainLoop : SynchronizationContext
	{
		readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new();
		internal readonly AutoResetEvent Signal = new(false);
		internal int Outstanding;
		internal Thread Thread;
		internal void Install() { Thread = System.Threading.Thread.CurrentThread; SetSynchronizationContext(this); }
		internal bool OnThread => Thread == System.Threading.Thread.CurrentThread;
		public override void Post(SendOrPostCallback d, object state) { queue.Enqueue((d, state)); Signal.Set(); }
		public override void Send(SendOrPostCallback d, object state)
		{
			if (OnThread) { d(state); return; }
			using var done = new ManualResetEventSlim();
			Post(s => { try { d(s); } finally { done.Set(); } }, state);
			done.Wait();
		}
		public override void OperationStarted() => Interlocked.Increment(ref Outstanding);
		public override void OperationCompleted() { Interlocked.Decrement(ref Outstanding); Signal.Set(); }
		public override SynchronizationContext CreateCopy() => this;
		internal bool RunOne()
		{
			if (!queue.TryDequeue(out var w)) return false;
			w.Item1(w.Item2);
			return true;
		}
	}

	public static class AndroidHost
	{
		public static string DataDir, Language, Country, Model, Fingerprint, AndroidId, ResourcesDir, VersionName, PackageName, BackupAgentName;
		public static int SdkInt, ListWindow = 10;
		public static int BackupDataChangedCount;
		public static string Clipboard;
		public static Intent PendingPick => pick?.intent;

		internal static MainLoop Loop = new();
		internal static Assembly AppAssembly;
		internal static Application App = new();
		internal static readonly List<Activity> stack = new();
		internal static readonly List<Dialog> dialogs = new();
		internal static readonly List<Dialog> openDialogs = new(); // created, not yet dismissed
		static readonly List<string> toasts = new();
		static readonly List<Intent> intents = new();
		static readonly List<Notification> notifications = new();
		internal static readonly List<(BroadcastReceiver r, IntentFilter f)> receivers = new();
		static (Intent intent, Activity caller, int code)? pick;
		internal static int TokenGeneration;

		static long httpActive;
		static readonly System.Diagnostics.Metrics.MeterListener http = new();

		static AndroidHost()
		{
			LoadSettings();
			// counts HttpClient requests in flight, so that RunUntilIdle can tell work from waiting
			http.InstrumentPublished = (i, l) => { if (i.Meter.Name == "System.Net.Http" && i.Name == "http.client.active_requests") l.EnableMeasurementEvents(i); };
			http.SetMeasurementEventCallback<long>((i, v, t, s) => Interlocked.Add(ref httpActive, v));
			http.Start();
		}

		public static IReadOnlyList<Activity> Activities => stack.ToList();
		public static Activity CurrentActivity => stack.LastOrDefault();
		public static IReadOnlyList<Dialog> Dialogs { get { var top = CurrentActivity; lock (dialogs) return dialogs.Where(d => d.Owner == null || d.Owner == top).ToList(); } }
		public static IReadOnlyList<string> Toasts { get { lock (toasts) return toasts.ToList(); } }
		public static IReadOnlyList<Intent> OpenedIntents { get { lock (intents) return intents.ToList(); } }
		public static IReadOnlyList<Notification> Notifications { get { lock (notifications) return notifications.ToList(); } }

		static string Env(string name, string def) { var v = System.Environment.GetEnvironmentVariable(name); return string.IsNullOrEmpty(v) ? def : v; }

		static void LoadSettings()
		{
			DataDir = Path.GetFullPath(Env("ANDROID_DATA_DIR", "android-data"));
			Language = Env("ANDROID_LANGUAGE", "en");
			Country = Env("ANDROID_COUNTRY", "US");
			Model = Env("ANDROID_MODEL", "StandIn Phone");
			Fingerprint = Env("ANDROID_FINGERPRINT", "standin/phone/phone:6.0/MRA58K/1:user/release-keys");
			var hash = System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(System.Environment.MachineName));
			AndroidId = Env("ANDROID_ID", Convert.ToHexString(hash, 0, 8).ToLowerInvariant());
			SdkInt = int.TryParse(Env("ANDROID_SDK", "23"), out var sdk) ? sdk : 23;
			ResourcesDir = Env("ANDROID_RESOURCES_DIR", Path.Combine(AppContext.BaseDirectory, "Resources"));
			VersionName = "1.0"; PackageName = "com.example.app";
			foreach (var p in new[] { "AndroidManifest.xml", Path.Combine("Properties", "AndroidManifest.xml") })
			{
				var f = Path.Combine(AppContext.BaseDirectory, p);
				if (!File.Exists(f)) continue;
				var root = XDocument.Load(f).Root;
				PackageName = (string)root.Attribute("package") ?? PackageName;
				VersionName = (string)root.Attribute(AppRes.AndroidNs + "versionName") ?? VersionName;
				BackupAgentName = (string)root.Element("application")?.Attribute(AppRes.AndroidNs + "backupAgent");
				break;
			}
		}

		public static void Reset()
		{
			Loop = new MainLoop();
			stack.Clear();
			lock (dialogs) { dialogs.Clear(); openDialogs.Clear(); }
			lock (toasts) toasts.Clear();
			lock (intents) intents.Clear();
			lock (notifications) notifications.Clear();
			lock (receivers) receivers.Clear();
			pick = null;
			AppAssembly = null;
			BackupDataChangedCount = 0; Clipboard = null; // a refreshed GCM token stays refreshed
			Prefs.Forget();
			AppRes.Forget();
			LoadSettings();
		}

		public static void Post(Action action) => Loop.Post(_ => action(), null);

		/// <summary>Runs the action now when on the main thread, else posts it.</summary>
		internal static void OnMain(Action action) { if (Loop.OnThread) action(); else Post(action); }

		public static bool RunUntilIdle(int timeoutMs = 10000)
		{
			var loop = Loop;
			loop.Install();
			var sw = System.Diagnostics.Stopwatch.StartNew();
			long quiet = 0;
			while (true)
			{
				if (loop.RunOne()) { quiet = sw.ElapsedMilliseconds; continue; }
				int running = Volatile.Read(ref loop.Outstanding), userWaits;
				if (running <= 0) return true;
				lock (dialogs) userWaits = (pick != null ? 1 : 0) + openDialogs.Count(d => !(d is ProgressDialog));
				// what still runs may all be waiting for the host's answer: idle once nothing else moves
				if (running <= userWaits && Volatile.Read(ref httpActive) == 0 && sw.ElapsedMilliseconds - quiet >= 50) return true;
				long left = timeoutMs - sw.ElapsedMilliseconds;
				if (left <= 0) return false;
				loop.Signal.WaitOne((int)Math.Min(left, 50));
			}
		}

		public static Activity Start(Type activityType, Intent intent = null)
		{
			Loop.Install();
			if (AppAssembly != activityType.Assembly) { AppAssembly = activityType.Assembly; AppRes.Forget(); }
			intent ??= new Intent();
			intent.Component = activityType;
			return Launch(activityType, intent, null, -1);
		}

		public static Activity StartLauncher(Assembly app)
		{
			var t = app.GetTypes().FirstOrDefault(x => x.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
				?? throw new InvalidOperationException("no [Activity(MainLauncher = true)] in " + app.GetName().Name);
			return Start(t, new Intent("android.intent.action.MAIN"));
		}

		public static void Launch(Intent intent) { Loop.Install(); StartFrom(App, intent, -1); }

		internal static void Record(Intent intent) { lock (intents) intents.Add(intent); }
		internal static void Toast(string text) { lock (toasts) toasts.Add(text); }
		internal static void Notify(Notification n) { lock (notifications) { notifications.RemoveAll(x => x.Id == n.Id); notifications.Add(n); } }

		// ---- activities ----

		internal static void StartFrom(Context from, Intent intent, int requestCode)
		{
			var t = intent.Component;
			var caller = from as Activity;
			if (t == null || !typeof(Activity).IsAssignableFrom(t))
			{
				Record(intent);
				if (requestCode >= 0 && caller != null)
				{
					pick = (intent, caller, requestCode);
					Post(() => { caller.DoPause(); caller.DoStop(); });
				}
				return;
			}
			Post(() => Launch(t, intent, caller, requestCode));
		}

		static Activity Launch(Type t, Intent intent, Activity caller, int requestCode)
		{
			AppAssembly ??= t.Assembly;
			var mode = t.GetCustomAttribute<ActivityAttribute>()?.LaunchMode ?? LaunchMode.Multiple;
			bool reuse = mode == LaunchMode.SingleTask || mode == LaunchMode.SingleInstance;
			bool singleTop = reuse || mode == LaunchMode.SingleTop || intent.Flags.HasFlag(ActivityFlags.SingleTop);
			var top = CurrentActivity;
			int idx = stack.FindLastIndex(a => a.GetType() == t && !a.IsFinishing);
			if (idx >= 0 && (reuse || intent.Flags.HasFlag(ActivityFlags.ClearTop)))
			{
				var existing = stack[idx];
				foreach (var a in stack.Skip(idx + 1).Reverse().ToList()) Remove(a, false);
				if (singleTop) { Renew(existing, intent); return existing; }
				Remove(existing, false);
				top = CurrentActivity;
			}
			else if (singleTop && top != null && top.GetType() == t && !top.IsFinishing) { Renew(top, intent); return top; }

			var act = (Activity)Activator.CreateInstance(t, true);
			act.Intent = intent;
			act.caller = caller;
			act.requestCode = requestCode;
			if (top != null && top.resumed) top.DoPause();
			stack.Add(act);
			act.DoCreate();
			act.DoResume();
			if (top != null && !top.stopped) top.DoStop();
			return act;
		}

		static void Renew(Activity a, Intent intent)
		{
			bool wasResumed = a.resumed;
			if (wasResumed) a.DoPause();
			a.DoNewIntent(intent);
			if (CurrentActivity == a) a.DoResume();
		}

		/// <summary>Removes a finishing activity; the caller gets its result, the one below resumes.</summary>
		internal static void Remove(Activity a, bool resumeBelow = true)
		{
			if (!stack.Contains(a)) return;
			bool wasTop = a == CurrentActivity;
			if (a.resumed) a.DoPause();
			stack.Remove(a);
			if (a.caller != null && a.requestCode >= 0 && stack.Contains(a.caller))
				a.caller.DoResult(a.requestCode, a.resultCode, a.resultData);
			var next = CurrentActivity;
			if (resumeBelow && wasTop && next != null && !next.resumed && pick?.caller != next) next.DoResume();
			if (!a.stopped) a.DoStop();
			a.DoDestroy();
			lock (dialogs) { dialogs.RemoveAll(d => d.Owner == a); openDialogs.RemoveAll(d => d.Owner == a); }
		}

		public static void Back()
		{
			Loop.Install();
			if (pick != null) { AnswerPick(null); return; }
			var top = Dialogs.LastOrDefault();
			if (top != null) { if (top.Cancelable) top.Cancel(); return; }
			Key(Keycode.Back);
		}

		public static void Key(Keycode code)
		{
			Loop.Install();
			var a = CurrentActivity;
			if (a == null) return;
			if (!a.OnKeyDown(code, new KeyEvent(KeyEventActions.Down, code)) && code == Keycode.Back) a.OnBackPressed();
		}

		public static void AnswerPick(string path)
		{
			Loop.Install();
			if (pick == null) throw new InvalidOperationException("no picker is open");
			var (_, caller, code) = pick.Value;
			pick = null;
			var data = path == null ? null : new Intent().SetData(Android.Net.Uri.FromFile(new Java.IO.File(Path.GetFullPath(path))));
			Post(() =>
			{
				caller.DoResult(code, path == null ? Result.Canceled : Result.Ok, data);
				if (caller == CurrentActivity) caller.DoResume();
			});
		}

		// ---- dialogs ----

		public static void AnswerDialog(int which)
		{
			Loop.Install();
			var d = Dialogs.LastOrDefault() ?? throw new InvalidOperationException("no dialog is showing");
			if (d.Items != null && which >= 0)
			{
				if (which >= d.Items.Length) throw new InvalidOperationException("the dialog has no item " + which);
				d.ClickItem(which);
				return;
			}
			int button = which >= 0 ? -1 - which : which;
			var b = d.GetButton(button) ?? throw new InvalidOperationException("the dialog has no button " + which);
			b.PerformClick();
		}

		public static void CancelDialog() { Loop.Install(); Dialogs.LastOrDefault()?.Cancel(); }

		// ---- lists ----

		public static View Row(AbsListView list, int position)
		{
			Loop.Install();
			list.EnsureLayout();
			if (position < list.FirstVisiblePosition || position > list.LastVisiblePosition) Scroll(list, position);
			return list.GetChildAt(position - list.FirstVisiblePosition);
		}

		public static void ClickItem(AbsListView list, int position)
		{
			var row = Row(list, position);
			list.PerformItemClick(row, position, list.Adapter?.GetItemId(position) ?? 0);
		}

		public static void Scroll(AbsListView list, int firstPosition)
		{
			Loop.Install();
			list.ScrollTo(firstPosition);
		}

		/// <summary>A pull happens at the top of the list: it scrolls there first.</summary>
		public static void Pull(PullToRefresharp.Android.Widget.ListView list) { Loop.Install(); list.ScrollTo(0); list.Pull(); }

		// ---- push ----

		public static void DeliverPush(Type serviceType, IDictionary<string, string> data)
		{
			var bundle = new Bundle();
			foreach (var kv in data) bundle.PutString(kv.Key, kv.Value);
			Post(() => ((Android.Gms.Gcm.GcmListenerService)Activator.CreateInstance(serviceType)).OnMessageReceived("stand-in-sender", bundle));
		}

		public static void RefreshToken(Type serviceType)
		{
			TokenGeneration++;
			Post(() => ((Android.Gms.Gcm.Iid.InstanceIDListenerService)Activator.CreateInstance(serviceType)).OnTokenRefresh());
		}

		public static string ResourceName(int id) => AppRes.NameOf(id);
	}

	/// <summary>The app's resources: its Resource class (ids by name) and Resources/ folder.</summary>
	static class AppRes
	{
		internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
		static Dictionary<string, string> strings;

		internal static void Forget() { strings = null; lock (cache) cache.Clear(); }

		static IEnumerable<Type> Kinds(string kind)
		{
			var asm = AndroidHost.AppAssembly ?? Assembly.GetEntryAssembly();
			if (asm == null) yield break;
			Type[] types;
			try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
			foreach (var t in types)
				if (t.Name == "Resource" && !t.IsNested && (kind == null || t.GetNestedType(kind) != null))
					foreach (var n in t.GetNestedTypes()) if (kind == null || n.Name == kind) yield return n;
		}

		static readonly Dictionary<string, (Dictionary<int, string> byId, Dictionary<string, int> byName)> cache = new();

		static (Dictionary<int, string> byId, Dictionary<string, int> byName) Table(string kind)
		{
			lock (cache)
			{
				if (cache.TryGetValue(kind, out var t)) return t;
				t = (new(), new());
				foreach (var f in Kinds(kind).SelectMany(k => k.GetFields(BindingFlags.Public | BindingFlags.Static)).Where(f => f.FieldType == typeof(int)))
				{
					var v = (int)f.GetValue(null);
					t.byId.TryAdd(v, f.Name);
					t.byName.TryAdd(f.Name, v);
				}
				if (AndroidHost.AppAssembly != null) cache[kind] = t;
				return t;
			}
		}

		internal static string Name(string kind, int id) => Table(kind).byId.TryGetValue(id, out var n) ? n : null;
		internal static int Id(string kind, string name) => Table(kind).byName.TryGetValue(name, out var v) ? v : 0;
		internal static string NameOf(int id)
		{
			foreach (var k in Kinds(null).Select(k => k.Name).Distinct().Where(k => k != "Styleable"))
				if (Name(k, id) is string n) return k.ToLowerInvariant() + "/" + n;
			return null;
		}

		internal static string File(string folder, string name)
		{
			var dir = Path.Combine(AndroidHost.ResourcesDir, folder);
			if (!Directory.Exists(dir)) return null;
			return Directory.EnumerateFiles(dir).FirstOrDefault(f =>
				string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
		}

		internal static string String(string name)
		{
			if (strings == null)
			{
				strings = new Dictionary<string, string>();
				var f = Path.Combine(AndroidHost.ResourcesDir, "values", "strings.xml");
				if (System.IO.File.Exists(f))
					foreach (var e in XDocument.Load(f).Root.Elements("string"))
						strings[(string)e.Attribute("name")] = e.Value.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n");
			}
			return strings.TryGetValue(name, out var s) ? s : null;
		}

		internal static string String(int id) { var n = Name("String", id); return n == null ? null : String(n); }

		/// <summary>"@string/x" → its text, other text as it is.</summary>
		internal static string Text(string value) =>
			value != null && value.StartsWith("@string/") ? String(value.Substring(8)) ?? value : value;

		/// <summary>"@+id/x", "@id/x", "@drawable/x" → the app's id.</summary>
		internal static int Ref(string value)
		{
			if (string.IsNullOrEmpty(value) || value[0] != '@') return 0;
			var parts = value.TrimStart('@', '+').Split('/');
			if (parts.Length != 2) return 0;
			var kind = parts[0] == "id" ? "Id" : char.ToUpperInvariant(parts[0][0]) + parts[0].Substring(1);
			return Id(kind, parts[1]);
		}
	}
}
