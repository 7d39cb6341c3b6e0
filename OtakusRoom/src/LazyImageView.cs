/*
 * An image view that defers loading. LazyLoading records a remote URL and a local path and tries
 * to show the local file at once. A list driver then checks NeedToLazyLoading, awaits
 * LazyLoadingNow to fetch the file, and calls LazyUpdateNow to decode and show it. A static
 * counter per local path, shared by all instances, allows one fetch attempt per path until
 * ResetRetryCounter clears it.
 */
using System;
using System.Collections.Generic;
using Android.Widget;
using Android.Graphics;
using Android.Content;
using Melvibex.PCLController;
using System.IO;
using System.Threading.Tasks;
using Android.Preferences;
using Android.OS;
using Android.Views;
using Android.Runtime;
using Android.App;
using Android.Provider;
using Android.Net;
using Android.Util;

namespace OtakusRoom
{
	public class LazyImageView : ImageView, ILazyLoader 
	{
		string remotePath = null;
		string localPath = null;

		string bitmapPath = null;
		Bitmap bitmap = null;

		static Dictionary<string, int> retryCounter = new Dictionary<string, int>();

		public LazyImageView(Context context): base(context)
		{
			InitLazyImageView();
		}
		
		public LazyImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			InitLazyImageView();
		}

		public LazyImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			InitLazyImageView();
		}

		public bool Wide { get; set; }
		public bool UseThumbnail { get; set; }

		bool CheckRetryCount(string key, bool increase = false)
		{
			// A count of 0 allows the attempt, and with increase set it is stored as 1. Example:
			// the first LazyLoadingNow for a path stores 1 and proceeds, and every later check for
			// that path returns false.
			int count = 0;
			retryCounter.TryGetValue(key, out count);
			if (count < 1)
			{
				if (increase)
				{
					retryCounter[key] = count + 1;
				}
				return true;
			}
			return false;
		}

		public static void ResetRetryCounter()
		{
			retryCounter.Clear();
		}

		void InitLazyImageView()
		{

		}

		public bool NeedToLazyLoading()
		{
			if (remotePath == null || localPath == null)
			{
				return false;
			}
			if (!CheckRetryCount(localPath))
			{
				return false;
			}
			// The current bitmap already came from this file, so there is nothing to fetch.
			if (bitmapPath == localPath)
			{
				return false;
			}
			return true;
		}

		public async Task<bool> LazyLoadingNow()
		{
			if (CheckRetryCount(localPath, true))
			{
				// An existing file counts as success without a download, but it still uses up the
				// path's one attempt.
				return File.Exists(localPath) || await OtakuAndroidHelper.Download(remotePath, localPath);
			}
			return false;
		}

		protected virtual Bitmap LoadBitmap(string path)
		{
			if (UseThumbnail)
			{
				return OtakuAndroidHelper.DecodeBitmap(path, 100, 100);
			}
			return OtakuAndroidHelper.DecodeBitmap(path, 250, 250);
		}

		public void LazyUpdateNow()
		{
			if (bitmapPath == localPath)
			{
				return;
			}
			// The old bitmap is recycled before decoding, so each view holds at most one bitmap.
			RecycleLazyLoaded();

			bitmap = LoadBitmap(localPath);
			SetImageBitmap(bitmap);
			if (bitmap != null)
			{
				bitmapPath = localPath;
			}
			else
			{
				bitmapPath = null;
			}
			SetImageBitmap(bitmap);
		}

		public void LazyLoading(string url, string localPath)
		{
			remotePath = url;
			this.localPath = localPath;
			LazyUpdateNow();
		}

		public void RecycleLazyLoaded()
		{
			if (bitmap != null)
			{
				bitmap.Recycle();
				bitmap = null;
			}
			bitmapPath = null;
		}
		
	}
}
