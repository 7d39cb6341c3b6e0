/*
 * Shows the photo file named in the PhotoFileName extra, decoded with a 500 by 500 size argument,
 * with zoom and pan through PhotoViewAttacher. A long press or the Menu key opens a two-item
 * dialog. Choosing its first item copies the source file into an otk folder under the public
 * Pictures directory and asks the media scanner to index the copy. The bitmap and the attacher are
 * released on destroy.
 */
using System;
using System.Text;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using Melvibex.PCLController;
using System.IO;
using Android.Content;
using Android.Net;
using Android.Provider;
using Android.Util;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Preferences;
using UK.CO.Senab.Photoview;

namespace OtakusRoom
{
	[Activity(LaunchMode = Android.Content.PM.LaunchMode.SingleTop, ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode=SoftInput.StateAlwaysHidden)]
	public class PhotoActivity : OtakuActivity, View.IOnLongClickListener
	{
		Bitmap bitmap;
		PhotoViewAttacher mAttacher;
		string photoPath;

		private void SavePhoto()
		{
			try
			{
				Java.IO.File picturesDir = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures);
				string saveFolder = System.IO.Path.Combine(picturesDir.AbsolutePath, "otk");
				Directory.CreateDirectory(saveFolder);
				// The name is a timestamp to the second, so two saves within the same second
				// target the same path; File.Copy then throws and the catch logs the error.
				string filename = string.Format("{0}.jpg", DateTime.Now.ToString("yyyyMMdd_HHmmss"));
				string dstPath = System.IO.Path.Combine(saveFolder, filename);
				// Copies the source file rather than the decoded bitmap, so the saved image keeps
				// its full size.
				File.Copy(photoPath, dstPath);
				// Scanning the new file makes it visible to gallery apps.
				var intent = new Intent(Intent.ActionMediaScannerScanFile);
				intent.SetData(Android.Net.Uri.FromFile(new Java.IO.File(dstPath)));
				SendBroadcast(intent);
				ShowToast(OtakuLocalStrings.GetString("photo_saved"));
			}
			catch (Exception ex)
			{
				PCLLogger.WriteLog(ex.ToString());
			}
		}

		private void ShowMenu()
		{
			AlertDialog.Builder builder = new AlertDialog.Builder(this);
			string[] items = { OtakuLocalStrings.GetString("save_photo"), OtakuLocalStrings.GetString("cancel") };
			builder.SetItems(items, delegate(object sender, DialogClickEventArgs e)
			{
				if (e.Which == 0) //저장
				{
					SavePhoto();
				}
			});
			builder.Show();
		}

		public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
		{
			// The menu opens only when a bitmap was decoded; otherwise the key goes to the base
			// handling.
			if (keyCode == Keycode.Menu && bitmap != null)
			{
				ShowMenu();
				return true;
			}
			return base.OnKeyDown(keyCode, e);
		}

		public bool OnLongClick(View v)
		{
			if (bitmap != null)
			{
				ShowMenu();
				return true;
			}
			return false;
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.Photo);

			photoPath = Intent.GetStringExtra("PhotoFileName");
			
			bitmap = OtakuAndroidHelper.DecodeBitmap(photoPath, 500, 500);
			if (bitmap != null)
			{
				var photoView = FindViewById<ImageView>(Resource.Id.iv_photo);
				photoView.SetImageBitmap(bitmap);
				mAttacher = new PhotoViewAttacher(photoView);
				// The long-click listener is set on the attacher, which handles touches on the
				// view.
				mAttacher.SetOnLongClickListener(this);
			}
			
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();			
			if (bitmap != null)
			{
				bitmap.Recycle();
				bitmap = null;
			}
			if (mAttacher != null)
			{
				mAttacher.Cleanup();
			}
		}
	}
}
