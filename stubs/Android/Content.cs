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
		public virtual Java.IO.File ExternalCacheDir => new(OS.Environment.Dir("external", "Android", "data", PackageName, "cache"));
		public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => Prefs.Open(name);
		/// <summary>
		/// Returns an empty string when the id names no string resource, unlike Android, which
		/// throws Resources.NotFoundException.
		/// </summary>
		public string GetString(int resId) => AppRes.String(resId) ?? "";
		public virtual void StartActivity(Intent intent) => AndroidHost.StartFrom(this, intent, -1);
		public void StartActivity(Type type) => StartActivity(new Intent(this, type));
		public virtual void SendBroadcast(Intent intent) => AndroidHost.Record(intent);
	}

	public class ContextWrapper : Context { }

	public enum FileCreationMode { Private = 0 }

	[Flags]
	public enum ActivityFlags { SingleTop = 0x20000000, ClearTop = 0x4000000 }

	public class Intent : Java.Lang.Object
	{
		public const string ActionView = "android.intent.action.VIEW", ActionSend = "android.intent.action.SEND",
			ActionGetContent = "android.intent.action.GET_CONTENT",
			ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE",
			ExtraText = "android.intent.extra.TEXT";
		internal Type Component;
		Bundle extras;

		public Intent() { }
		public Intent(string action) { Action = action; }
		public Intent(Context packageContext, Type type) { Component = type; }

		public string Action { get; set; }
		public Android.Net.Uri Data { get; set; }
		public string DataString => Data?.ToString();
		public string Type { get; set; }
		public ActivityFlags Flags { get; set; }
		public Bundle Extras => extras;

		public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
		public Intent SetType(string type) { Type = type; return this; }
		public Intent SetClass(Context packageContext, Type type) { Component = type; return this; }
		public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
		/// <summary>The stand-in has one target per intent: the chooser is the target itself.</summary>
		public static Intent CreateChooser(Intent target, string title) => target;

		Intent Put(string name, object value) { (extras ??= new Bundle()).Map[name] = value; return this; }
		public Intent PutExtra(string name, string value) => Put(name, value);
		public Intent PutExtra(string name, int value) => Put(name, value);
		public Intent PutExtra(string name, long value) => Put(name, value);
		public Intent PutExtra(string name, bool value) => Put(name, value);
		public void RemoveExtra(string name) => extras?.Map.Remove(name);
		public string GetStringExtra(string name) => extras?.GetString(name);
		public int GetIntExtra(string name, int defaultValue) => extras == null ? defaultValue : extras.Get(name, defaultValue);
		public long GetLongExtra(string name, long defaultValue) => extras == null ? defaultValue : extras.Get(name, defaultValue);
		public bool GetBooleanExtra(string name, bool defaultValue) => extras == null ? defaultValue : extras.Get(name, defaultValue);

		public override string ToString() =>
			"Intent { " + (Action != null ? "act=" + Action + " " : "") + (Data != null ? "dat=" + Data + " " : "")
			+ (Type != null ? "typ=" + Type + " " : "") + (Component != null ? "cmp=" + Component.FullName + " " : "")
			+ (extras != null ? "extras=" + extras + " " : "") + "}";
	}

	public interface ISharedPreferences
	{
		string GetString(string key, string defValue);
		ISharedPreferencesEditor Edit();
	}

	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutString(string key, string value);
		ISharedPreferencesEditor Remove(string key);
		bool Commit();
	}

	/// <summary>Preferences kept as &lt;DataDir&gt;/shared_prefs/&lt;name&gt;.json, written on Commit.</summary>
	sealed class Prefs : Java.Lang.Object, ISharedPreferences
	{
		static readonly Dictionary<string, Prefs> open = new();
		internal static void Forget() { lock (open) open.Clear(); }
		internal static Prefs Open(string name) { lock (open) return open.TryGetValue(name, out var p) ? p : open[name] = new Prefs(name); }

		readonly string file;
		readonly Dictionary<string, string> map;
		Prefs(string name)
		{
			file = Path.Combine(OS.Environment.Dir("shared_prefs"), name + ".json");
			map = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new();
		}

		public string GetString(string key, string defValue) { lock (map) return map.TryGetValue(key, out var v) ? v : defValue; }
		public ISharedPreferencesEditor Edit() => new Editor(this);

		sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			readonly Prefs prefs;
			readonly List<(string key, string value)> changes = new();
			public Editor(Prefs prefs) { this.prefs = prefs; }
			public ISharedPreferencesEditor PutString(string key, string value) { changes.Add((key, value)); return this; }
			public ISharedPreferencesEditor Remove(string key) => PutString(key, null);
			/// <summary>
			/// Returns true in every case, and a failed file write throws instead, whereas
			/// Android's Commit returns false when the write fails.
			/// </summary>
			public bool Commit()
			{
				lock (prefs.map)
				{
					foreach (var (k, v) in changes) if (v == null) prefs.map.Remove(k); else prefs.map[k] = v;
					changes.Clear();
					File.WriteAllText(prefs.file, JsonSerializer.Serialize(prefs.map));
				}
				return true;
			}
		}
	}

	public class ContentResolver : Java.Lang.Object
	{
		/// <summary>
		/// Opens uri.Path as a plain file on disk, so a content URI is not resolved through a
		/// provider as Android would resolve it.
		/// </summary>
		public Stream OpenInputStream(Android.Net.Uri uri) => File.OpenRead(uri.Path);
	}

	public class ClipData : Java.Lang.Object
	{
		internal string Text;
		/// <summary>
		/// The label is dropped and only the text is kept, unlike Android's ClipData, which keeps
		/// both.
		/// </summary>
		public static ClipData NewPlainText(string label, string text) => new() { Text = text };
	}

	/// <summary>One clipboard; its text is AndroidHost.Clipboard.</summary>
	public class ClipboardManager : Android.Text.ClipboardManager
	{
		/// <summary>
		/// The getter builds a new clip on each read and returns one even when the clipboard is
		/// empty, with null text, where Android returns null.
		/// </summary>
		public ClipData PrimaryClip { get => new() { Text = AndroidHost.Clipboard }; set => AndroidHost.Clipboard = value?.Text; }
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive(Context context, Intent intent);
	}

	public class IntentFilter : Java.Lang.Object
	{
		internal readonly string Action;
		public IntentFilter(string action) { Action = action; }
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
	public enum ScreenOrientation { Portrait = 1 }
	[Flags] public enum PackageInfoFlags { None = 0 }

	public class PackageInfo : Java.Lang.Object
	{
		public string PackageName;
		public string VersionName;
	}

	public class PackageManager : Java.Lang.Object
	{
		/// <summary>
		/// Every package name succeeds and gets the host's VersionName, unlike Android, which
		/// throws PackageManager.NameNotFoundException for a package that is not installed.
		/// </summary>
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
