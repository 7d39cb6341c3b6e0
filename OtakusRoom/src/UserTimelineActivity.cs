/*
 * Shows a user's profile, with a nickname and a picture, above a paged list of that user's
 * contents. The picture is cached at localPath and downloaded from remotePath when missing, and
 * tapping it opens PhotoActivity. A new picture goes through the image picker and the controller,
 * after which the cached file is deleted and the picture is bound again. The nickname is edited in
 * ChangeProfileTextActivity and refreshed on return. RefreshAsync and LoadMoreAsync fill the
 * adapter from the controller, using the last item's number as the paging cursor.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melvibex.PCLController;
using System.IO;
using Android.Graphics;
using Java.Interop;

namespace OtakusRoom
{
	[Activity (LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.StateAlwaysHidden)]			
	public class UserTimelineActivity : OtakuActivity
	{
		/// <summary>
		/// OnActivityResult tells results apart by request code, so this value must differ from the
		/// image picker's code.
		/// </summary>
		private const int ProfileChangeRequestCode = 3;
		/// <summary>
		/// Passed to the controller on every load; it is not reassigned in this class.
		/// </summary>
		private int timelineKind = OtakuTimeLine.User;
		private TextView emptyUser;
		private TextView nickNameView;
		private Bitmap bitmap;
		private string _localPath;
		private string _remotePath;

		public UserTimelineActivity ()
		{
		}

		protected override BaseAdapter CreateAdapter ()
		{
			return new ContentAdapter (Resource.Layout.UserCell);
		}

		private void RefreshProfileText()
		{
			// A null or empty nickname shows a localized hint in its place.
			if (string.IsNullOrEmpty (nickName)) {
				nickNameView.Text = GetLocalString ("profile_hint");
			} else {
				nickNameView.Text = nickName;
			}
		}

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			SetContentView (Resource.Layout.User);
			emptyUser = FindViewById<TextView> (Resource.Id.EmptyUser);
			emptyUser.Text = GetLocalString ("empty_user");

			nickNameView = FindViewById<TextView> (Resource.Id.CommentView);

			var pictureHint = FindViewById<TextView> (Resource.Id.user_picture_hint);
			pictureHint.Text = GetLocalString ("user_picture_hint");
			BindText ("change");
			BindText ("user_picture_change");

			navigationBar.Text = userName;
			navigationBar.RightButton.Visibility = ViewStates.Gone;
			RefreshProfileText ();
			BindUserPicture ();
		}

		private async void BindUserPicture()
		{
			var button = FindViewById<ImageButton> (Resource.Id.PictureButton);
			// The download runs only when no cached file exists; UploadUserPicture deletes the
			// cache to force a fresh download.
			if (!File.Exists (localPath))
				await OtakuAndroidHelper.Download (remotePath, localPath);
			// The file is checked again because the download may fail, and then no click handler
			// or bitmap is set.
			if (PCLFile.FileExists (localPath)) {
				button.Click += delegate {
					if (File.Exists(localPath)) {
						var intent = new Intent (this, typeof (PhotoActivity));
						intent.PutExtra ("PhotoFileName", localPath);
						StartActivity (intent);
					}
				};
				// The bitmap is kept in a field so OnDestroy can recycle it.
				bitmap = BitmapFactory.DecodeFile (localPath);
				button.SetImageBitmap (bitmap);
			}
		}

		[Export]
		public void PictureChangeButtonClicked (View view)
		{
			SafeButtonHandler (() => {
				OpenImagePicker ();
			});
		}

		[Export]
		public void PictureButtonClicked (View view)
		{
			SafeButtonHandler (() => {
				if (File.Exists(localPath)) {
					var intent = new Intent (this, typeof (PhotoActivity));
					intent.PutExtra ("PhotoFileName", localPath);
					StartActivity (intent);
				}
			});
		}

		[Export]
		public void CommentButtonClicked (View view)
		{
			SafeButtonHandler (() => {
				StartActivityForResult (typeof(ChangeProfileTextActivity), ProfileChangeRequestCode);
			});
		}

		/// <summary>
		/// Computed on first access from userNo and cached for the activity's lifetime.
		/// </summary>
		private string localPath
		{
			get {
				if (_localPath == null) {
					_localPath = OtakuAndroidHelper.ProfilePath (userNo);
				}
				return _localPath;
			}
		}

		private string remotePath
		{
			get {
				if (_remotePath == null) {
					// The user number is appended directly to the base URL; for example, userNo 42
					// gives UserPictureURL followed by "42".
					_remotePath = OtakuAddress.UserPictureURL + userNo;
				}
				return _remotePath;
			}
		}

		private async void UploadUserPicture(string path)
		{
			if (await otakuController.ChangeUserPicture(path)) {
				// Deleting the cached copy makes BindUserPicture download the new picture instead
				// of showing the old file.
				PCLFile.DeleteFile (localPath);
				BindUserPicture ();
			}
		}

		protected override void OnActivityResult (int requestCode, [GeneratedEnum] Result resultCode, Intent data)
		{
			base.OnActivityResult (requestCode, resultCode, data);
			// The nickname is refreshed whatever the resultCode is.
			if (requestCode == ProfileChangeRequestCode) {
				RefreshProfileText ();
			} else if (requestCode == OtakuRequestCode.ImagePicker && resultCode == Result.Ok) {
				var filePath = ImageFromPicker (data);
				if (filePath != null) {
					UploadUserPicture (filePath);
				}
			}
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			if (bitmap != null) {
				bitmap.Recycle ();
				bitmap = null;
			}
		}

		protected override async Task RefreshAsync ()
		{
			List<OtakuContent> contentList = null;
			// With the Follow kind nothing loads, contentList stays null and the adapter is left
			// unchanged; otherwise long.MaxValue stands where LoadMoreAsync passes the last item's
			// number.
			if (timelineKind != OtakuTimeLine.Follow) {
				contentList = await otakuController.LoadTimelineList (timelineKind, long.MaxValue);
			}
			if (contentList != null) {
				// The empty-user message is only hidden here, never shown again, so an empty
				// result leaves it as it was.
				if (contentList.Count > 0) {
					emptyUser.Visibility = ViewStates.Gone;
				}
				contentAdapter.Refresh (contentList);
			}
		}

		protected override async Task LoadMoreAsync ()
		{
			// The adapter must not be empty. The last item's RoomNo serves as the cursor for Room
			// timelines, and its BoardNo for all other kinds.
			var content = contentAdapter [contentAdapter.Count - 1];
			var contentList = await otakuController.LoadTimelineList (timelineKind, timelineKind == OtakuTimeLine.Room ? content.RoomNo : content.BoardNo);
			// A null or empty page appends nothing.
			if (contentList != null && contentList.Count > 0) {
				contentAdapter.Append (contentList);
			}
		}
	}
}
