// Stand-in for the Android host: Android.Media, .Net, .Preferences, .Provider, .Text, .Util, .Locations.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;

namespace Android.Media
{
	public enum Orientation { Undefined = 0, Normal = 1, FlipHorizontal = 2, Rotate180 = 3, FlipVertical = 4, Transpose = 5, Rotate90 = 6, Transverse = 7, Rotate270 = 8 }

	/// <summary>Plain: a file's tags start empty; SetAttribute keeps them in memory.</summary>
	public class ExifInterface : Java.Lang.Object
	{
		public const string TagDatetime = "DateTime", TagExposureTime = "ExposureTime", TagFlash = "Flash", TagFNumber = "FNumber",
			TagFocalLength = "FocalLength", TagGpsAltitude = "GPSAltitude", TagGpsAltitudeRef = "GPSAltitudeRef",
			TagGpsDatestamp = "GPSDateStamp", TagGpsLatitude = "GPSLatitude", TagGpsLatitudeRef = "GPSLatitudeRef",
			TagGpsLongitude = "GPSLongitude", TagGpsLongitudeRef = "GPSLongitudeRef", TagGpsProcessingMethod = "GPSProcessingMethod",
			TagGpsTimestamp = "GPSTimeStamp", TagImageLength = "ImageLength", TagImageWidth = "ImageWidth",
			TagIsoSpeedRatings = "ISOSpeedRatings", TagMake = "Make", TagModel = "Model", TagOrientation = "Orientation",
			TagWhiteBalance = "WhiteBalance";
		readonly Dictionary<string, string> tags = new();
		/// <summary>
		/// The file name is ignored, so tags start empty, whereas Android's ExifInterface reads
		/// them from the image.
		/// </summary>
		public ExifInterface(string filename) { }
		public string GetAttribute(string tag) => tags.TryGetValue(tag, out var v) ? v : null;
		public int GetAttributeInt(string tag, int defaultValue) => int.TryParse(GetAttribute(tag), out var v) ? v : defaultValue;
		public void SetAttribute(string tag, string value) => tags[tag] = value;
		/// <summary>
		/// Nothing is written here, whereas Android saves the changed tags back into the file.
		/// </summary>
		public void SaveAttributes() { }
	}
}

namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
		readonly string text;
		Uri(string text) { this.text = text; }
		public static Uri Parse(string uriString) => new(uriString);
		public static Uri FromFile(Java.IO.File file) => new("file://" + file.AbsolutePath);
		public string Path => text.StartsWith("file://") ? text.Substring(7)
			: System.Uri.TryCreate(text, UriKind.Absolute, out var u) ? System.Uri.UnescapeDataString(u.AbsolutePath) : text;
		public override string ToString() => text;
	}
}

namespace Android.Preferences
{
	public static class PreferenceManager
	{
		public static ISharedPreferences GetDefaultSharedPreferences(Context context) => context.GetSharedPreferences(context.PackageName + "_preferences", FileCreationMode.Private);
	}
}

namespace Android.Provider
{
	public static class Settings
	{
		public static class Secure
		{
			public const string AndroidId = "android_id";
			/// <summary>
			/// Only android_id gets a value here and every other name gives null, while Android
			/// reads other names from the secure settings.
			/// </summary>
			public static string GetString(ContentResolver resolver, string name) => name == AndroidId ? AndroidHost.AndroidId : null;
		}
	}
}

namespace Android.Text
{
	public class ClipboardManager : Java.Lang.Object
	{
		public string Text { get => AndroidHost.Clipboard; set => AndroidHost.Clipboard = value; }
	}
}

namespace Android.Text.Util
{
	[Flags] public enum MatchOptions { WebUrls = 1 }
}

namespace Android.Util
{
	public interface IAttributeSet { string GetAttributeValue(string namespaceUri, string attribute); }
}

// Named in usings only.
namespace Android.Locations { internal class Placeholder { } }
