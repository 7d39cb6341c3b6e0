/*
 * Exercises the helper library through the Android implementations that PCLControllerAndroid
 * registers when it starts. It covers message boxes and the waiting dialog, plain and backup
 * preferences, encryption, file calls, device facts and code pages, image header sizes and the
 * strings table. Each test starts a fresh device folder through Droid.Start. Dialog results come
 * from AndroidHost answering the dialog on top while Droid.Wait pumps the main loop.
 */
using System;
using System.IO;
using System.Linq;
using Android.Runtime;
using Melvibex.PCLController;
using OtakusRoom;
using Xunit;

namespace OtakusRoom.Tests
{
	// The helper library's calls, through the PCL*Android implementations that PCLControllerAndroid registers.
	public class HelperLibraryTests
	{
		/// <summary>
		/// Sample images are read from the data folder beside the test assembly.
		/// </summary>
		static string Data(string name)
		{
			return Path.Combine(AppContext.BaseDirectory, "data", name);
		}

		[Fact]
		public void MessageBoxAnswersMapToDialogResults()
		{
			var activity = Droid.Start();

			// For YesNo, button 1 maps to No; for OkCancel, button 0 maps to Ok.
			var yesNo = activity.ShowMessageBox("Sure?", DialogButtons.YesNo);
			Assert.Equal("Sure?", Droid.Answer(1));
			Assert.Equal(DialogResult.No, Droid.Wait(yesNo));

			var okCancel = activity.ShowMessageBox("Go?", DialogButtons.OkCancel);
			Droid.Answer(0);
			Assert.Equal(DialogResult.Ok, Droid.Wait(okCancel));

			// A box with no buttons given still yields Ok when it is cancelled instead of
			// answered.
			var ok = activity.ShowMessageBox("Done");
			AndroidHost.RunUntilIdle();
			AndroidHost.CancelDialog();
			Assert.Equal(DialogResult.Ok, Droid.Wait(ok));

			// asked while the activity is paused: each shows when it resumes
			activity.StartActivityForResult(new Android.Content.Intent(Android.Content.Intent.ActionGetContent), 1);
			// Opening a pick activity pauses the main one, so the two boxes asked next are held
			// and no dialog is shown.
			AndroidHost.RunUntilIdle();
			var first = activity.ShowMessageBox("First");
			var second = activity.ShowMessageBox("Second");
			AndroidHost.RunUntilIdle();
			Assert.Empty(AndroidHost.Dialogs);
			// Picking nothing returns to the activity, which then shows both held boxes with
			// "Second" on top, so it is answered first.
			AndroidHost.AnswerPick(null);
			Assert.Equal("Second", Droid.Answer(0));
			Assert.Equal("First", Droid.Answer(0));
			Assert.Equal(DialogResult.Ok, Droid.Wait(first));
			Assert.Equal(DialogResult.Ok, Droid.Wait(second));
		}

		[Fact]
		public void WaitingDialogCancelButtonCancelsItsToken()
		{
			var activity = Droid.Start();
			// A second ShowWaiting while one is open returns the same token rather than another
			// dialog.
			var token = activity.ShowWaiting();
			Assert.Equal(token, activity.ShowWaiting());
			Assert.False(token.IsCancellationRequested);

			// Button 1 on the waiting dialog cancels the token, but Waiting stays true until
			// HideWaiting removes the dialog.
			Assert.Equal(PCLLocal.GetString("waiting"), Droid.Answer(1));
			Assert.True(token.IsCancellationRequested);
			Assert.True(activity.Waiting);

			activity.HideWaiting();
			Assert.False(activity.Waiting);
			Assert.Empty(AndroidHost.Dialogs);
		}

		[Fact]
		public void SavedAndBackupValuesSurviveARestart()
		{
			Droid.Start();
			// Only SaveToBackup signals a backup change, so the count is 1.
			PCLSaver.Save("plain", "one");
			PCLSaver.SaveToBackup("kept", "two");
			Assert.Equal(1, AndroidHost.BackupDataChangedCount);

			// Resetting the host and starting again keeps the same data folder, as a restart
			// would. Each value returns from its own store, so "plain" is absent from the backup.
			// A missing key reads as the empty string, not null.
			AndroidHost.Reset();
			AndroidHost.Start(typeof(PCLControllerAndroid));
			Assert.Equal("one", PCLSaver.Load("plain"));
			Assert.Equal("two", PCLSaver.LoadFromBackup("kept"));
			Assert.Equal(string.Empty, PCLSaver.LoadFromBackup("plain"));
			Assert.Equal(string.Empty, PCLSaver.Load("missing"));
		}

		[Fact]
		public void CryptoRoundTripsAndRefusesWhatItCannotRead()
		{
			Droid.Start();
			var text = "{\"Text\":\"안녕 @12\"}";
			// Two encryptions of the same text differ, yet both decrypt back to it.
			var secret = PCLHelper.Encrypt(text);
			Assert.NotEqual(text, secret);
			Assert.NotEqual(secret, PCLHelper.Encrypt(text));
			Assert.Equal(text, PCLHelper.Decrypt(secret));

			// Empty input encrypts to null. Null, a 24-character prefix of a real secret and
			// non-base64 text all decrypt to null instead of throwing.
			Assert.Null(PCLHelper.Encrypt(string.Empty));
			Assert.Null(PCLHelper.Decrypt(null));
			Assert.Null(PCLHelper.Decrypt(secret.Substring(0, 24)));
			Assert.Null(PCLHelper.Decrypt("not base64 at all, not even close"));
			// Decrypting with a key other than the helper's does not give back the text.
			Assert.NotEqual(text, PCLCrypto.Decrypt(secret, new byte[32]));
		}

		[Fact]
		public void FileCallsWorkOnTheDeviceFolders()
		{
			Droid.Start();
			// The work folder sits inside this device's data folder, so each test starts without
			// it.
			var folder = Path.Combine(Droid.DataDir, "work");
			PCLFile.CreateDirectory(folder);
			var a = Path.Combine(folder, "a.bin");
			PCLFile.WriteAllBytes(a, new byte[] { 1, 2, 3 });
			Droid.Wait(PCLFile.CopyAsync(a, Path.Combine(folder, "b.bin")).ContinueWith(t => 0));
			PCLFile.MoveFile(Path.Combine(folder, "b.bin"), Path.Combine(folder, "c.bin"));
			Assert.Equal(new[] { "a.bin", "c.bin" }, PCLFile.GetFiles(folder).OrderBy(f => f));
			Assert.Equal(new byte[] { 1, 2, 3 }, PCLFile.ReadAllBytes(Path.Combine(folder, "c.bin")));
			// Writing into a subfolder that does not exist throws an IOException; the folder is
			// not created.
			Assert.ThrowsAny<IOException>(() => PCLFile.WriteAllBytes(Path.Combine(folder, "missing", "d.bin"), new byte[] { 4 }));

			PCLFile.DeleteFile(a);
			Assert.False(PCLFile.FileExists(a));
			// Reading a deleted file gives null rather than an exception.
			Assert.Null(PCLFile.ReadAllBytes(a));
			PCLFile.DeleteDirectory(folder);
			Assert.False(PCLFile.DirectoryExists(folder));
			Assert.True(Directory.Exists(PCLFile.GetLibraryFolder()));
		}

		[Fact]
		public void DeviceFactsAndCodePages()
		{
			// Code pages come from language and, for Chinese, the country too: zh_CN and zh_TW get
			// different pages, and French gets 0.
			var activity = Droid.Start("ko", "KR");
			Assert.Equal("ko", PCLDevice.GetLanguage());
			Assert.Equal("KR", PCLDevice.GetCountry());
			Assert.Equal("ko_KR", PCLDevice.GetLocale());
			Assert.Equal(AndroidHost.Model, PCLDevice.GetModelName());
			Assert.Equal(AndroidHost.VersionName, PCLDevice.GetClientVersion());
			Assert.Equal(1, PCLDevice.GetOSType());
			Assert.Equal(949, PCLDevice.GetCodePage());
			Assert.Equal(AndroidHost.AndroidId, activity.GetAndroidId());

			Droid.Start("ja", "JP");
			Assert.Equal(932, PCLDevice.GetCodePage());
			Droid.Start("zh", "CN");
			Assert.Equal(936, PCLDevice.GetCodePage());
			Droid.Start("zh", "TW");
			Assert.Equal(950, PCLDevice.GetCodePage());
			Droid.Start("fr", "FR");
			Assert.Equal(0, PCLDevice.GetCodePage());

			// GetAndroidId reads the host value on each call, so the change applies at once. Both
			// this fixed id and a four-character id are answered with null.
			AndroidHost.AndroidId = "9774d56d682e549c";
			Assert.Null(activity.GetAndroidId());
			AndroidHost.AndroidId = "1234";
			Assert.Null(activity.GetAndroidId());
		}

		[Fact]
		public void ImageSizesComeFromPngAndJpegHeaders()
		{
			Droid.Start();
			// Each size is two values read from the file headers, one PNG and one JPEG.
			Assert.Equal(new[] { 37, 21 }, PCLImage.GetImageSize(Data("pic.png")));
			Assert.Equal(new[] { 45, 29 }, PCLImage.GetImageSize(Data("pic.jpg")));
		}

		[Fact]
		public void StringsTableReadsMultiLineValuesAndKeepsTheFirstOfADuplicate()
		{
			// MakeTable reports duplicate keys on the console, so output is captured and restored
			// in finally even if it throws.
			Droid.Start();
			var log = new StringWriter();
			var console = Console.Out;
			Console.SetOut(log);
			try
			{
				PCLLocal.MakeTable(typeof(OtakuController).Assembly, "ko");
			}
			finally
			{
				Console.SetOut(console);
			}
			// A value written over two lines is joined with a newline, and an unknown key comes
			// back as the key itself. For the duplicated "ok" the first value is kept and the
			// duplicate is logged.
			Assert.Equal("Welcome to the new version!\nTimelines, rooms and alarms are ready.", PCLLocal.GetString("version_intro_update"));
			Assert.Equal("OK", PCLLocal.GetString("ok"));
			Assert.Equal("no_such_key", PCLLocal.GetString("no_such_key"));
			Assert.Contains("duplicated localization key = [\"ok\" = \"OK\";]", log.ToString());
		}
	}
}
