// Stand-in for the Android host: Android.OS (bundles, build facts, storage folders).
using System.Collections.Generic;
using System.IO;
using Android.Runtime;

namespace Android.OS
{
	/// <summary>Typed key/value bag; a getter of another type than was put gives the default, as on a device.</summary>
	public class Bundle : Java.Lang.Object
	{
		internal readonly Dictionary<string, object> Map = new();
		internal T Get<T>(string key, T def) => Map.TryGetValue(key, out var v) && v is T t ? t : def;
		public string GetString(string key) => Get<string>(key, null);
		public void PutString(string key, string value) => Map[key] = value;
		public override string ToString() => "Bundle[" + string.Join(", ", System.Linq.Enumerable.Select(Map, kv => kv.Key + "=" + kv.Value)) + "]";
	}

	public interface IBinder { }

	public enum BuildVersionCodes { Froyo = 8, Gingerbread = 9, Honeycomb = 11 }

	public static class Build
	{
		public static string Model => AndroidHost.Model;
		public static string Fingerprint => AndroidHost.Fingerprint;
		public static class VERSION { public static BuildVersionCodes SdkInt => (BuildVersionCodes)AndroidHost.SdkInt; }
	}

	/// <summary>External storage lives in &lt;DataDir&gt;/external.</summary>
	public static class Environment
	{
		public static readonly string DirectoryPictures = "Pictures";
		internal static string Dir(params string[] parts)
		{
			var p = Path.Combine(AndroidHost.DataDir, Path.Combine(parts));
			Directory.CreateDirectory(p);
			return p;
		}
		public static Java.IO.File ExternalStorageDirectory => new(Dir("external"));
		public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new(Dir("external", type));
	}
}
