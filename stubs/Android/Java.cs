// Stand-in for the Android host: Java.Lang, Java.IO, Java.Util, Java.Interop and the Java/Javax
// namespaces the app names in usings only. Plain .NET code, written from what the callers need.
using System;

namespace Java.Lang
{
	/// <summary>Base of every host object (views, contexts, adapters, listeners).</summary>
	public class Object { }

	public class OutOfMemoryError : Exception { }
}

namespace Java.IO
{
	public class File : Java.Lang.Object
	{
		public static readonly string Separator = "/";
		readonly string path;
		public File(string path) { this.path = path; }
		public File(File parent, string child) { path = System.IO.Path.Combine(parent.Path, child); }
		public string Path => path;
		public string AbsolutePath => System.IO.Path.GetFullPath(path);
		public bool Exists() => System.IO.File.Exists(path) || System.IO.Directory.Exists(path);
		public bool Mkdirs()
		{
			if (System.IO.Directory.Exists(path)) return false;
			try { System.IO.Directory.CreateDirectory(path); return true; } catch (System.IO.IOException) { return false; }
		}
		public override string ToString() => path;
	}
}

namespace Java.Util
{
	public class Locale : Java.Lang.Object
	{
		public Locale(string language, string country) { Language = language ?? ""; Country = country ?? ""; }
		public string Language { get; }
		public string Country { get; }
		public override string ToString() => Country.Length == 0 ? Language : Language + "_" + Country;
	}
}

namespace Java.Interop
{
	[AttributeUsage(AttributeTargets.Method)]
	public class ExportAttribute : Attribute
	{
		public ExportAttribute() { }
		public ExportAttribute(string name) { Name = name; }
		public string Name { get; set; }
	}
}

// Named in usings only.
namespace Java.Net { internal class Placeholder { } }
namespace Java.Security { internal class Placeholder { } }
namespace Javax.Crypto { internal class Placeholder { } }
namespace Javax.Crypto.Spec { internal class Placeholder { } }
