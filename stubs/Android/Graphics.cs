// Stand-in for the Android host: Android.Graphics. A bitmap keeps the file's bytes and the size its
// PNG/JPEG header gives; nothing is decoded to pixels, and Compress writes the kept bytes.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Android.Graphics
{
	public sealed class Bitmap : Java.Lang.Object
	{
		internal readonly byte[] Bytes;
		internal Bitmap(byte[] bytes, int width, int height) { Bytes = bytes; Width = width; Height = height; }
		public int Width { get; }
		public int Height { get; }
		public bool IsRecycled { get; private set; }
		public void Recycle() => IsRecycled = true;

		public enum CompressFormat { Jpeg, Png, Webp }
		/// <summary>
		/// Format and quality are ignored, so a PNG file stays PNG even when Jpeg is asked for,
		/// unlike Android, which re-encodes the pixels.
		/// </summary>
		public bool Compress(CompressFormat format, int quality, Stream stream)
		{
			if (IsRecycled) throw new InvalidOperationException("Can't compress a recycled bitmap");
			stream.Write(Bytes, 0, Bytes.Length);
			return true;
		}

		/// <summary>
		/// x, y and filter are ignored and the bytes are not cropped, whereas Android returns the
		/// cropped, transformed pixels. Only the reported size changes, and it is swapped when the
		/// matrix rotation is an odd multiple of 90 degrees. For example, a width and height of 100
		/// and 50 with Rotation 270 gives 270 % 180 = 90, so the result is 50x100.
		/// </summary>
		public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter) =>
			m != null && Math.Abs(m.Rotation % 180) == 90 ? new(source.Bytes, height, width) : new(source.Bytes, width, height);
		public override string ToString() => $"Bitmap {Width}x{Height}";
	}

	public static class BitmapFactory
	{
		public class Options : Java.Lang.Object
		{
			public bool InJustDecodeBounds;
			public int InSampleSize;
			public int OutWidth, OutHeight;
			public string OutMimeType;
		}

		public static Bitmap DecodeFile(string pathName) => DecodeFile(pathName, null);
		public static Bitmap DecodeFile(string pathName, Options opts)
		{
			byte[] bytes;
			try { bytes = File.ReadAllBytes(pathName); } catch (Exception) { bytes = Array.Empty<byte>(); }
			return Decode(bytes, opts);
		}
		public static async Task<Bitmap> DecodeStreamAsync(Stream stream, Rect outPadding, Options opts)
		{
			var ms = new MemoryStream();
			await stream.CopyToAsync(ms);
			return Decode(ms.ToArray(), opts);
		}

		static Bitmap Decode(byte[] b, Options o)
		{
			var (w, h, mime) = Size(b);
			if (o != null) { o.OutWidth = w; o.OutHeight = h; o.OutMimeType = mime; }
			if (w <= 0 || h <= 0 || o?.InJustDecodeBounds == true) return null;
			int s = 1;
			while (s * 2 <= Math.Max(1, o?.InSampleSize ?? 1)) s *= 2;
			return new Bitmap(b, Math.Max(1, w / s), Math.Max(1, h / s));
		}

		static int BE(byte[] b, int i) => b[i] << 8 | b[i + 1];
		static int BE32(byte[] b, int i) => BE(b, i) << 16 | BE(b, i + 2);

		/// <summary>Width and height from a PNG IHDR or a JPEG SOFn segment; -1 if unknown.</summary>
		static (int, int, string) Size(byte[] b)
		{
			if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
				return (BE32(b, 16), BE32(b, 20), "image/png");
			if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
			{
				int i = 2;
				while (i + 3 < b.Length)
				{
					if (b[i] != 0xFF) { i++; continue; }
					int m = b[i + 1];
					if (m == 0xFF) { i++; continue; }
					if (m == 0xD8 || m == 0x01 || (m >= 0xD0 && m <= 0xD7)) { i += 2; continue; }
					if (m == 0xD9 || m == 0xDA) break;
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
						return i + 8 < b.Length ? (BE(b, i + 7), BE(b, i + 5), "image/jpeg") : (-1, -1, null);
					i += 2 + BE(b, i + 2);
				}
			}
			return (-1, -1, null);
		}
	}

	public class Rect : Java.Lang.Object { }

	/// <summary>Keeps the rotation it is given (flips and scales do not change a bitmap's size).</summary>
	public class Matrix : Java.Lang.Object
	{
		internal float Rotation;
		public void SetScale(float sx, float sy) => Rotation = 0;
		public void SetRotate(float degrees) => Rotation = degrees;
		public bool PostScale(float sx, float sy) => true;
		public bool PostRotate(float degrees) { Rotation += degrees; return true; }
	}

	public struct Color
	{
		readonly int argb;
		public Color(int argb) { this.argb = argb; }
		public static Color Rgb(int red, int green, int blue) => new(255 << 24 | (red & 255) << 16 | (green & 255) << 8 | blue & 255);
		public int ToArgb() => argb;
		public static Color Black => Rgb(0, 0, 0);
		public static Color White => Rgb(255, 255, 255);
		public static Color AliceBlue => Rgb(240, 248, 255);
		public override string ToString() => "#" + ((uint)argb).ToString("X8");
	}

	[Flags] public enum TypefaceStyle { Normal = 0, Bold = 1 }

	public class Typeface : Java.Lang.Object
	{
		public TypefaceStyle Style { get; private set; }
		public static Typeface Create(Typeface family, [Android.Runtime.GeneratedEnum] TypefaceStyle style) => new() { Style = style };
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object
	{
		internal Drawable(int width, int height) { IntrinsicWidth = width; IntrinsicHeight = height; }
		public int IntrinsicWidth { get; }
		public int IntrinsicHeight { get; }
	}
}
