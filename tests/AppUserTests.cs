/*
 * Covers the user page, the photo viewer, the backup agent and LazyImageView loading. Pictures
 * come from the test's data folder through Picture and are handed to the app through AndroidHost's
 * pending pick. Assertions compare the server's stored bytes and saved files with the picked
 * files, and check loaded bitmaps by a fixed width or height.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Melvibex.PCLController;
using OtakuServerStandIn;
using Xunit;
using static OtakusRoom.Tests.AppScreen;

namespace OtakusRoom.Tests
{
	// The user page, the photo viewer, backups and lazy images, from the app's screens.
	public class AppUserTests
	{
		[Fact]
		public void TheUserPageChangesProfileTextAndPicture()
		{
			using (var server = Droid.Server())
			{
				Launch();
				TapText("My page");
				// A fresh user has no profile text, so the hint shows and the picture button holds
				// no bitmap.
				Assert.Equal(PCLLocal.GetString("profile_hint"), Text(Resource.Id.CommentView));
				Assert.Null(View<ImageButton>(Resource.Id.PictureButton).Bitmap);

				// Tapping the comment opens the profile text editor; its right button saves and
				// returns to the user page.
				Tap(Resource.Id.CommentView);
				Assert.IsType<ChangeProfileTextActivity>(Current);
				Type("Night owl");
				Tap(Resource.Id.RightButton);
				Assert.IsType<UserTimelineActivity>(Current);
				Assert.Equal("Night owl", Text(Resource.Id.CommentView));
				var user = server.Users.Values.Single();
				Assert.Equal("Night owl", user.ProfileText);

				// The picked file is expected to reach the server byte for byte as the user's
				// picture.
				Tap(Resource.Id.user_picture_change);
				Pick(Picture("pic.jpg"));
				Assert.Equal(File.ReadAllBytes(Picture("pic.jpg")), user.Picture);
				Assert.Equal(45, View<ImageButton>(Resource.Id.PictureButton).Bitmap.Width);
				// Tapping the picture opens the photo viewer with the same picture.
				Tap(Resource.Id.PictureButton);
				Assert.IsType<PhotoActivity>(Current);
				Assert.Equal(29, View<ImageView>(Resource.Id.iv_photo).Bitmap.Height);
			}
		}

		[Fact]
		public void ThePhotoViewerSavesACopyToPictures()
		{
			using (var server = Droid.Server())
			{
				Launch();
				TapText("My page");
				Tap(Resource.Id.user_picture_change);
				Pick(Picture("pic.png"));
				Tap(Resource.Id.PictureButton);

				// The Menu key asks save_photo or cancel, and answering cancel saves nothing; the
				// long click's item 0 saves.
				AndroidHost.Key(Keycode.Menu);
				Assert.Equal(PCLLocal.GetString("save_photo") + "|" + PCLLocal.GetString("cancel"), Answer(1));
				View<ImageView>(Resource.Id.iv_photo).PerformLongClick();
				Answer(0);
				// Exactly one file lands in Pictures/otk, identical to the picked one, and a
				// media-scan intent names it.
				var saved = Directory.GetFiles(Path.Combine(Droid.DataDir, "external", "Pictures", "otk")).Single();
				Assert.Equal(File.ReadAllBytes(Picture("pic.png")), File.ReadAllBytes(saved));
				var scan = AndroidHost.OpenedIntents.Last();
				Assert.Equal(Intent.ActionMediaScannerScanFile, scan.Action);
				Assert.EndsWith(Path.GetFileName(saved), scan.DataString);
				Assert.Contains(PCLLocal.GetString("photo_saved"), AndroidHost.Toasts);
			}
		}

		[Fact]
		public void TheBackupAgentBacksUpTheBackupPreferences()
		{
			using (var server = Droid.Server())
			{
				Launch();
				// The backup holds the terms flag and the device id, and the app's default
				// preferences file is not backed up.
				var backup = File.ReadAllText(Path.Combine(Droid.DataDir, "backup", "BackupPreferenceName.json"));
				Assert.Contains("EULAChecked", backup);
				Assert.Contains("OtakuKeyNamesDeviceId", backup);
				Assert.False(File.Exists(Path.Combine(Droid.DataDir, "backup", AndroidHost.PackageName + "_preferences.json")));
			}
		}

		[Fact]
		public void PicturesDownloadOnceAndShowAndAFailedOneIsNotRetried()
		{
			using (var server = Droid.Server())
			{
				var writer = Droid.SignIn();
				Assert.True(Droid.Wait(writer.ChangeUserPicture(Picture("pic.jpg"))));
				writer.EnterRoom(2198, "운영자");
				Droid.Wait(writer.MakeContent("look\nhttp://search.naver.com/search.naver?where=blog&query=cats", new List<string>() { Picture("pic.png") }));
				var silent = Droid.SignIn();
				silent.EnterRoom(2198, "운영자");
				// The silent user has no picture and writes last, so that post is row 0.
				Droid.Wait(silent.MakeContent("no picture of me", new List<string>()));

				Launch();
				EnterOperators();
				// Row 0 shows no writer picture and has nothing left to load.
				Assert.Null(Row(0).FindViewById<LazyImageView>(Resource.Id.WriterPicture).Bitmap);
				Assert.False(Row(0).FindViewById<LazyImageView>(Resource.Id.WriterPicture).NeedToLazyLoading());
				// Row 1 has the writer picture, the attached picture and the link image loaded.
				var post = Row(1);
				Assert.Equal(45, post.FindViewById<LazyImageView>(Resource.Id.WriterPicture).Bitmap.Width);
				Assert.Equal(37, post.FindViewById<LazyImageView>(Resource.Id.ContentPicture).Bitmap.Width);
				Assert.Equal(1, post.FindViewById<LazyImageView>(Resource.Id.LinkImage).Bitmap.Width);

				// Sleep(20) lets a rewrite of the cache file show as a later time; the time is
				// unchanged after Pull, so the picture is not downloaded again.
				var cached = OtakuAndroidHelper.GetCachePath(server.Contents[0].FileNameList[0]);
				var written = File.GetLastWriteTimeUtc(cached);
				System.Threading.Thread.Sleep(20);
				Pull();
				Assert.Equal(written, File.GetLastWriteTimeUtc(cached));
				Assert.Equal(37, Row(1).FindViewById<LazyImageView>(Resource.Id.ContentPicture).Bitmap.Width);

				// a picture post written while the room is open shows its picture when the room comes back
				Tap(Resource.Id.RightButton);
				Type("a new picture");
				Tap(Resource.Id.GalleryButton);
				Pick(Picture("pic.jpg"));
				Tap(Resource.Id.RightButton);
				// The new post is row 0 and shows the picked picture.
				Assert.Equal(45, Row(0).FindViewById<LazyImageView>(Resource.Id.ContentPicture).Bitmap.Width);

				// a cached picture that does not show is tried once more, then left, so the list's loop ends
				var image = new LazyImageView(Current);
				// The URL is built like a user picture URL with 0 appended; the cache path is the
				// unreadable file, so loading still needs to happen.
				image.LazyLoading(OtakuAddress.UserPictureURL + 0, NotAPicture());
				Assert.True(image.NeedToLazyLoading());
				Assert.True(Droid.Wait(image.LazyLoadingNow()));
				Assert.False(image.NeedToLazyLoading());
			}
		}
	}
}
