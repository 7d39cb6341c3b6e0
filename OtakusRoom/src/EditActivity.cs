/*
 * Lets the user edit the text of an existing content item and optionally attach one picture, then
 * sends the edit through the controller. OnCreate reads the target stored under "EditTarget" and
 * prefills the input with its text. Picking an image through OnActivityResult sets fileToUpload
 * and shows a preview bitmap, and the upload button sends the text and that file together.
 * LoadHtmlAsync creates a hidden web view loader inside webContainer on first use, and OnDestroy
 * releases that loader and the preview bitmap.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using Android.Graphics;
using Melvibex.PCLController;

namespace OtakusRoom
{
	[Activity (LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]			
	public class EditActivity : OtakuActivity
	{
		private FrameLayout webContainer;
		private string fileToUpload;
		private ImageButton galleryButton;
		private ImageView uploadPicture;
		private Bitmap uploadBitmap;
		private OtakuContent editTarget;
		private HtmlLoaderWebViewClient webViewClient;

		public EditActivity ()
		{
		}

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.Write);
			navigationBar.Text = GetLocalString ("edit");
			navigationBar.RightButton.Text = GetLocalString ("upload");

			navigationBar.RightButton.Click += delegate {
				UploadButtonClicked ();
			};
				
			webContainer = FindViewById<FrameLayout> (Resource.Id.WebContainer);
			uploadPicture = FindViewById<ImageView> (Resource.Id.UploadPicture);

			galleryButton = FindViewById<ImageButton> (Resource.Id.GalleryButton);
			galleryButton.Click += delegate {
				OpenImagePicker ();
			};

			input.Hint = GetLocalString ("write_input_hint");
			// The next line dereferences editTarget, so "EditTarget" must be stored in the
			// controller before this activity starts.
			editTarget = otakuController.Load<OtakuContent> ("EditTarget", null);
			input.Append (editTarget.MessageText);
			BindText ("mention_hint");
		}

		private void UploadButtonClicked ()
		{
			SafeButtonHandler (async () => {
				var files = new List<string>();
				// At most one file is sent; an empty list means only the text changes.
				if (fileToUpload != null) {
					files.Add (fileToUpload);
				}
				var ret = await otakuController.EditContent(editTarget, input.Text, files);
				// -1 closes without a result, a positive value closes with Result.Ok, and 0 keeps
				// the screen open so the user can try again.
				if (ret == -1) {
					Finish ();
				} else if (ret > 0) {
					SetResult (Result.Ok);
					Finish ();
				}
			});
		}

		protected override void OnActivityResult (int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			base.OnActivityResult (requestCode, resultCode, data);
			if (resultCode == Result.Ok && requestCode == OtakuRequestCode.ImagePicker) {
				fileToUpload = ImageFromPicker (data);
				if (fileToUpload != null) {
					// The previous preview is recycled before decoding a new one, so repeated
					// picks don't keep old bitmaps in memory.
					if (uploadBitmap != null) {
						uploadBitmap.Recycle ();
						uploadBitmap = null;
					}
					uploadBitmap = OtakuAndroidHelper.DecodeBitmap (fileToUpload, 100, 100);
					if (uploadBitmap != null) {
						uploadPicture.Visibility = ViewStates.Visible;
						uploadPicture.SetImageBitmap (uploadBitmap);
					} else {
						// If the picture can't be decoded, the path is dropped so the upload sends
						// text only.
						fileToUpload = null;
						uploadPicture.Visibility = ViewStates.Gone;
						ShowLocalizedMessageBox ("error_picture");
					}
				} else {
					uploadPicture.Visibility = ViewStates.Gone;
				}
			}
		}

		public override async Task<string[]> LoadHtmlAsync (string url)
		{
			// The loader is created on the first call and reused afterwards; its web view is added
			// to webContainer.
			if (webViewClient == null) {
				webViewClient = new HtmlLoaderWebViewClient (webContainer);
			}
			string[] ret = null;
			var html = await webViewClient.GetHtmlAsync (url);
			if (html != null) {
				// Returns the web view's current URL, read after loading so it reflects redirects,
				// together with the HTML, or null when loading failed.
				ret = new string[] {
					webViewClient.Url,
					html
				};
			}
			return ret;
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			if (webViewClient != null) {
				webViewClient.Destroy ();
				webViewClient = null;
			}
			if (uploadBitmap != null) {
				uploadBitmap.Recycle ();
				uploadBitmap = null;
			}
		}
	}
}
