/*
 * A screen for writing a new post with an optional picture. It restores an unsent draft on
 * creation and saves the input again in OnDestroy. A picture chosen from the gallery comes back
 * through OnActivityResult, where its path is kept and a small preview is decoded. The upload
 * button sends the text and that path, and ends the activity with Ok when a positive board number
 * comes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Text;
using Android.Widget;
using Android.Webkit;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Provider;

namespace OtakusRoom
{
	[Activity (
		LaunchMode=LaunchMode.SingleInstance, 
		ScreenOrientation=ScreenOrientation.Portrait,
		WindowSoftInputMode = SoftInput.AdjustPan
		)]
	public class WriteActivity : OtakuActivity
	{
		/// <summary>
		/// The picked picture's path and the preview bitmap decoded from it. The bitmap is recycled
		/// before it is replaced or when the activity is destroyed.
		/// </summary>
		private FrameLayout webContainer;
		private string fileToUpload;
		private ImageButton galleryButton;
		private ImageView uploadPicture;
		private Bitmap uploadBitmap;
		private HtmlLoaderWebViewClient webViewClient;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView(Resource.Layout.Write);
			navigationBar.Text = GetLocalString ("write"); 
			navigationBar.RightButton.Text = GetLocalString ("upload");
			navigationBar.RightButton.Click += (sender, e) => 
			{
				UploadButtonClicked ();
			};

			webContainer = FindViewById<FrameLayout> (Resource.Id.WebContainer);
			uploadPicture = FindViewById<ImageView> (Resource.Id.UploadPicture);
			galleryButton = FindViewById<ImageButton> (Resource.Id.GalleryButton);
			galleryButton.Click += (sender, e) =>
			{
				OpenImagePicker ();
			};


			input.Hint = GetLocalString ("write_input_hint");
			BindText ("mention_hint");

			// Restores the draft that OnDestroy saved under the same key.
			var savedText = otakuController.Load<string> ("SavedWriting", string.Empty);
			if(!string.IsNullOrEmpty(savedText)) {
				input.Append (savedText);
			}
		}

		/// <summary>
		/// A post counts as created only when boardNo &gt; 0. Clearing the input before Finish
		/// makes OnDestroy save an empty draft, which discards it.
		/// </summary>
		private void UploadButtonClicked()
		{
			SafeButtonHandler (async delegate {
				var imageList = new List<string> ();
				if(fileToUpload != null) {
					imageList.Add (fileToUpload);
				}
				var boardNo = await otakuController.MakeContent(input.Text, imageList);
				if(boardNo > 0) {
					input.Text = string.Empty;
					SetResult(Android.App.Result.Ok);
					Finish();
				}
			});
		}

		/// <summary>
		/// A new bitmap is decoded at 100×100 only after the previous one is recycled. If decoding
		/// fails, the path is cleared so the upload never sends a picture that could not be
		/// previewed.
		/// </summary>
		protected override void OnActivityResult (int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult (requestCode, resultCode, data);
			if (resultCode == Result.Ok) {
				if (requestCode == OtakuRequestCode.ImagePicker) {
					fileToUpload = ImageFromPicker (data);
					if(fileToUpload != null) {
						if(uploadBitmap != null) {
							uploadBitmap.Recycle ();
							uploadBitmap = null;
						}
						uploadBitmap = OtakuAndroidHelper.DecodeBitmap (fileToUpload, 100, 100);
						if(uploadBitmap != null) {
							uploadPicture.Visibility = ViewStates.Visible;
							uploadPicture.SetImageBitmap (uploadBitmap);
						} else {
							fileToUpload = null;
							ShowLocalizedMessageBox ("error_picture");
						}
					}
				}
			}
		}

		/// <summary>
		/// One web client is created on first use inside webContainer and reused afterwards. The
		/// result is the pair of the client's Url and the HTML, or null when no HTML was returned.
		/// </summary>
		public override async Task<string[]> LoadHtmlAsync (string url)
		{
			if (webViewClient == null) {
				webViewClient = new HtmlLoaderWebViewClient (webContainer);
			}
			string[] urlAndHtml = null;
			var html = await webViewClient.GetHtmlAsync (url);
			if(html != null) {
				urlAndHtml = new string[]{webViewClient.Url, html};
			}
			return urlAndHtml;
		}

		/// <summary>
		/// The draft is saved before base.OnDestroy while input is still readable. The web client
		/// and the bitmap are released afterwards.
		/// </summary>
		protected override void OnDestroy ()
		{
			otakuController.Save ("SavedWriting", input.Text);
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
