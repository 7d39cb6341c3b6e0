// Stand-in for the Android host: Android.Content (+ .PM, .Res): contexts, intents, preferences.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Content
{
	public abstract class Context : Java.Lang.Object
	{
		public const string LayoutInflaterService = "layout_inflater", InputMethodService = "input_method",
			ClipboardService = "clipboard", NotificationService = "notification";
		internal static readonly ClipboardManager Clipboard = new();

		public virtual Java.Lang.Object GetSystemService(string name) => name switch
		{
			LayoutInflaterService => new LayoutInflater(this),
			InputMethodService => new InputMethodManager(),
			ClipboardService => Clipboard,
			NotificationService => new App.NotificationManager(),
			_ => null,
		};
		public virtual Resources Resources => new();
		public virtual PackageManager PackageManager => new();
		public virtual string PackageName => AndroidHost.PackageName;
		public virtual ContentResolver ContentResolver => new();
		public virtual Context ApplicationContext => AndroidHost.App;
		public virtual Java.IO.File FilesDir => new(OS.Environment.Dir("files"));
		public virtual Java.IO.File CacheDir => new(OS.Environment.Dir("cache"));
		public virtual Java.IO.File ExternalCacheDir => new(OS.Environment.Dir("external", "Android", "data", PackageName, "cache"));
		public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => Prefs.Open(name);
		public string GetString(int resId) => AppRes.String(resId) ?? "";
		public virtual void StartActivity(Intent intent) => AndroidHost.StartFrom(this, intent, -1);
		public void StartActivity(Type type) => StartActivity(new Intent(this, type));
		public virtual void SendBroadcast(Intent intent) => AndroidHost.Record(intent);
	}

	public class ContextWrapper : Context { }

	public enum FileCreationMode { Private = 0, WorldReadable = 1, WorldWriteable = 2, Append = 32768 }

	[Flags]
	public enum ActivityFlags { NewTask = 0x10000000, SingleTop = 0x20000000, ClearTop = 0x4000000, NoHistory = 0x40000000 }

	public class Intent : Java.Lang.Object
	{
		public const string ActionView = "android.intent.action.VIEW", ActionSend = "android.intent.action.SEND",
			ActionPick = "android.intent.action.PICK", ActionGetContent = "android.intent.action.GET_CONTENT",
			ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE",
			ExtraText = "android.intent.extra.TEXT", ExtraSubject = "android.intent.extra.SUBJECT";
		internal Type Component;
		Bundle extras;

		public Intent() { }
		public Intent(string action) { Action = action; }
		public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
		public Intent(Context packageContext, Type type) { Component = type; }

		public string Action { get; set; }
		public Android.Net.Uri Data { get; set; }
		public string DataString => Data?.ToString();
		public string Type { get; set; }
		public ActivityFlags Flags { get; set; }
		public Bundle Extras => extras;
		/// <summary>Host: the activity class this intent names, if any.</summary>
		public Type ComponentType => Component;

		public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
		public Intent SetType(string type) { Type = type; return this; }
		public Intent SetAction(string action) { Action = action; return this; }
		public Intent SetClass(Context packageContext, Type type) { Component = type; return this; }
		public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
		public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
		/// <summary>The stand-in has one target per intent: the chooser is the target itself.</summary>
		public static Intent CreateChooser(Intent target, string title) => target;

		Intent Put(string name, object value) { (extras ??= new Bundle()).Map[name] = value; return this; }
		public Intent PutExtra(string name, string value) => Put(name, value);
		public Intent PutExtra(string name, int value) => Put(name, value);
		public Intent PutExtra(string name, long value) => Put(name, value);
		public Intent PutExtra(string name, bool value) => Put(name, value);
		public Intent PutExtras(Bundle bundle) { foreach (var kv in bundle.Map) Put(kv.Key, kv.Value); return this; }
		public bool HasExtra(string name) => extras?.ContainsKey(name) == true;
		public void RemoveExtra(string name) => extras?.Map.Remove(name);
		public string GetStringExtra(string name) => extras?.GetString(name);
		public int GetIntExtra(string name, int defaultValue) => extras?.GetInt(name, defaultValue) ?? defaultValue;
		public long GetLongExtra(string name, long defaultValue) => extras?.GetLong(name, defaultValue) ?? defaultValue;
		public bool GetBooleanExtra(string name, bool defaultValue) => extras?.GetBoolean(name, defaultValue) ?? defaultValue;

		public override string ToString() =>
			"Intent { " + (Action != null ? "act=" + Action + " " : "") + (Data != null ? "dat=" + Data + " " : "")
			+ (Type != null ? "typ=" + Type + " " : "") + (Component != null ? "cmp=" + Component.FullName + " " : "")
			+ (extras != null ? "extras=" + extras + " " : "") + "}";
	}

	public interface ISharedPreferences
	{
		bool Contains(string key);
		string GetString(string key, string defValue);
		int GetInt(string key, int defValue);
		long GetLong(string key, long defValue);
		bool GetBoolean(string key, bool defValue);
		ISharedPreferencesEditor Edit();
	}

	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutString(string key, string value);
		ISharedPreferencesEditor PutInt(string key, int value);
		ISharedPreferencesEditor PutLong(string key, long value);
		ISharedPreferencesEditor PutBoolean(string key, bool value);
		ISharedPreferencesEditor Remove(string key);
		ISharedPreferencesEditor Clear();
		bool Commit();
		void Apply();
	}

	/// <summary>Preferences kept as &lt;DataDir&gt;/shared_prefs/&lt;name&gt;.json, written on Commit/Apply.</summary>
	sealed class Prefs : Java.Lang.Object, ISharedPreferences
	{
		static readonly Dictionary<string, Prefs> open = new();
		internal static void Forget() { lock (open) open.Clear(); }
		internal static Prefs Open(string name) { lock (open) return open.TryGetValue(name, out var p) ? p : open[name] = new Prefs(name); }

		readonly string file;
		readonly Dictionary<string, object> map = new();
		Prefs(string name)
		{
			file = Path.Combine(OS.Environment.Dir("shared_prefs"), name + ".json");
			if (!File.Exists(file)) return;
			foreach (var p in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject())
				map[p.Name] = p.Value.ValueKind switch
				{
					JsonValueKind.String => p.Value.GetString(),
					JsonValueKind.True => true,
					JsonValueKind.False => false,
					JsonValueKind.Number => p.Value.GetInt64(),
					_ => null,
				};
		}

		object Get(string key) { lock (map) return map.TryGetValue(key, out var v) ? v : null; }
		public bool Contains(string key) { lock (map) return map.ContainsKey(key); }
		public string GetString(string key, string defValue) => Get(key) as string ?? defValue;
		public int GetInt(string key, int defValue) => Get(key) is long l ? (int)l : defValue;
		public long GetLong(string key, long defValue) => Get(key) is long l ? l : defValue;
		public bool GetBoolean(string key, bool defValue) => Get(key) is bool b ? b : defValue;
		public ISharedPreferencesEditor Edit() => new Editor(this);

		sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			readonly Prefs prefs;
			readonly List<(string key, object value, bool remove)> changes = new();
			bool clear;
			public Editor(Prefs prefs) { this.prefs = prefs; }
			ISharedPreferencesEditor Put(string key, object value, bool remove = false) { changes.Add((key, value, remove)); return this; }
			public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value, value == null);
			public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, (long)value);
			public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
			public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
			public ISharedPreferencesEditor Remove(string key) => Put(key, null, true);
			public ISharedPreferencesEditor Clear() { clear = true; return this; }
			public void Apply() => Commit();
			public bool Commit()
			{
				lock (prefs.map)
				{
					if (clear) prefs.map.Clear();
					foreach (var (k, v, remove) in changes) if (remove) prefs.map.Remove(k); else prefs.map[k] = v;
					changes.Clear(); clear = false;
					File.WriteAllText(prefs.file, JsonSerializer.Serialize(prefs.map));
				}
				return true;
			}
		}
	}

	public class ContentResolver : Java.Lang.Object
	{
		public Stream OpenInputStream(Android.Net.Uri uri) => File.OpenRead(uri.Path);
	}

	public class ClipData : Java.Lang.Object
	{
		internal string Text;
		public static ClipData NewPlainText(string label, string text) => new() { Text = text };
	}

	/// <summary>One clipboard; its text is AndroidHost.Clipboard.</summary>
	public class ClipboardManager : Android.Text.ClipboardManager
	{
		public ClipData PrimaryClip { get => new() { Text = AndroidHost.Clipboard }; set => AndroidHost.Clipboard = value?.Text; }
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive(Context context, Intent intent);
	}

	public class IntentFilter : Java.Lang.Object
	{
		internal readonly List<string> Actions = new();
		public IntentFilter() { }
		public IntentFilter(string action) { Actions.Add(action); }
		public void AddAction(string action) => Actions.Add(action);
	}

	public interface IDialogInterface { void Cancel(); void Dismiss(); }
	public interface IDialogInterfaceOnClickListener { void OnClick(IDialogInterface dialog, int which); }
	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which) { Which = which; }
		public int Which { get; }
	}
	public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }
}

namespace Android.Content.PM
{
	public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
	public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }
	[Flags] public enum PackageInfoFlags { None = 0 }

	public class PackageInfo : Java.Lang.Object
	{
		public string PackageName;
		public string VersionName;
	}

	public class PackageManager : Java.Lang.Object
	{
		public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) =>
			new() { PackageName = packageName, VersionName = AndroidHost.VersionName };
	}
}

namespace Android.Content.Res
{
	public class Configuration : Java.Lang.Object
	{
		public Java.Util.Locale Locale { get; set; } = new(AndroidHost.Language, AndroidHost.Country);
	}

	public class Resources : Java.Lang.Object
	{
		public Configuration Configuration { get; } = new();
		public string GetString(int id) => AppRes.String(id) ?? "";
	}
}
