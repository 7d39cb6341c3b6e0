namespace Melvibex.PCLController {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Text;
	using System.Threading;
	using System.Threading.Tasks;
	using Android.App;
	using Android.Content;
	using Android.OS;
	using Android.Views;
	using Android.Views.InputMethods;
	using Android.Widget;
	using Java.Lang;

	using Result = Android.App.Result;

	[System.CodeDom.Compiler.GeneratedCode ("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource {

		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public Resource() {
		}

		public class Attribute {

			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Attribute() {
			}
		}

		public class String {
			public static int library_name = 2130837504;

			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private String() {
			}
		}
	}

	public class PCLControllerAndroid : Activity, IPCLController {
		class MyClickListener : Java.Lang.Object, View.IOnClickListener {
			Action action;
			public MyClickListener (Action action)
			{
				this.action = action;
			}

			public void OnClick (View view)
			{
				action.Invoke ();
			}
		}

		BitLocker buttonLocker = new BitLocker();
		static bool PCLInited;
		protected List<AlertDialog> pausedMessageBox = new List<AlertDialog> ();
		protected bool paused;
		CancellationTokenSource cts;
		ProgressDialog waitingDialog;

		public PCLControllerAndroid()
		{
		}

		public virtual void ShowKeyboard()
		{
		}

		public virtual void HideKeyboard()
		{
		}

		protected virtual void InitPCL()
		{
			PCLLogger.MakeReal (new PCLLoggerAndroid ());
			PCLDevice.MakeReal (new PCLDeviceAndroid ());
			PCLCrypto.MakeReal (new PCLCryptoAndroid ());
			PCLFile.MakeReal (new PCLFileAndroid ());
			PCLSaver.MakeReal (new PCLSaverAndroid ());
			PCLImage.MakeReal (new PCLImageAndroid ());
		}
		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			RequestWindowFeature (WindowFeatures.NoTitle);

			if (!PCLInited) {
				PCLInited = true;
				InitPCL ();
			}

			if (Build.Fingerprint.Contains( "generic")) {
				throw new System.Exception ();
			}
		}

		protected void ShowKeyboard(View view) {
			view.RequestFocus ();
			var inputMethodManager = view.Context.GetSystemService ("input_method") as InputMethodManager;
			inputMethodManager.ShowSoftInput (view, ShowFlags.Forced);
			inputMethodManager.ToggleSoftInput (ShowFlags.Forced, HideSoftInputFlags.ImplicitOnly);
		}

		protected void HideKeyboard(View view) {
			var inputMethodManager = view.Context.GetSystemService ("input_method") as InputMethodManager;
			inputMethodManager.HideSoftInputFromWindow (view.WindowToken, HideSoftInputFlags.None);
		}

		protected override void OnPause () {
			base.OnPause ();
			paused = true;
		}

		protected override void OnResume () {
			base.OnResume ();
			paused = false;
			foreach (AlertDialog dialog in pausedMessageBox) {
				RunOnUiThread (() => dialog.Show ());
			}
			pausedMessageBox.Clear ();
		}

		public void ShowToast (string text)
		{
			Toast.MakeText (this, text, ToastLength.Long).Show ();
		}

		public void Browse (string url)
		{
			var uri = Android.Net.Uri.Parse(url);
			var intent = new Intent (Intent.ActionView);
			intent.SetData(uri);
			StartActivity(intent);
		}

		public Task<DialogResult> ShowMessageBox (string text, DialogButtons buttons = DialogButtons.Ok)
		{
			TaskCompletionSource<DialogResult> tcs = new TaskCompletionSource<DialogResult> ();

			AlertDialog.Builder builder = new AlertDialog.Builder (this);
			builder.SetMessage (text);

			DialogResult cancelResult = DialogResult.Cancel;

			if (buttons == DialogButtons.Ok) {
				builder.SetPositiveButton (PCLLocal.GetString ("ok"), (sender, e) =>  {tcs.TrySetResult (DialogResult.Ok);});
				cancelResult = DialogResult.Ok;
			} else if (buttons == DialogButtons.OkCancel) {
				builder.SetPositiveButton (PCLLocal.GetString ("ok"), (sender, e) =>  {tcs.TrySetResult (DialogResult.Ok);});
				builder.SetNegativeButton (PCLLocal.GetString ("cancel"), (sender, e) =>  {tcs.TrySetResult (DialogResult.Cancel);});
			} else if (buttons == DialogButtons.YesNo) {
				builder.SetPositiveButton (PCLLocal.GetString ("yes"), (sender, e) =>  {tcs.TrySetResult (DialogResult.Yes);});
				builder.SetNegativeButton (PCLLocal.GetString ("no"), (sender, e) =>  {tcs.TrySetResult (DialogResult.No);});
				cancelResult = DialogResult.No;
			}

			var dialog = builder.Create ();
			dialog.CancelEvent += (sender, e) => {
				tcs.TrySetResult (cancelResult);
			};

			if (paused) {
				pausedMessageBox.Add (dialog);
			} else {
				RunOnUiThread (() => dialog.Show ());
			}

			return tcs.Task;
		}

		protected void SafeButtonHandler (Action action)
		{
			if (!buttonLocker.TryEnter ()) return;

			using (buttonLocker) {
				action.Invoke ();
			}
		}

		protected async void SafeButtonHandler (Func<Task> asyncAction)
		{
			if (!buttonLocker.TryEnter ()) return;

			using (buttonLocker) {
				await asyncAction.Invoke ();
			}
		}

		public CancellationToken ShowWaiting ()
		{
			if (waitingDialog == null) {
				waitingDialog = new ProgressDialog (this);
				waitingDialog.SetMessage (PCLLocal.GetString ("waiting"));
				waitingDialog.SetCancelable (false);
				if (cts != null) {
					cts.Dispose ();
				}
				cts = new CancellationTokenSource ();
				waitingDialog.SetButton ((int)DialogButtonType.Negative, PCLLocal.GetString("cancel"), (IDialogInterfaceOnClickListener)null);
				waitingDialog.Show ();
				var dialogButton = waitingDialog.GetButton ((int)DialogButtonType.Negative);
				dialogButton.SetOnClickListener(new MyClickListener(() => cts.Cancel()));
			}
			return cts.Token;
		}

		public void HideWaiting ()
		{
			if (waitingDialog != null) {
				waitingDialog.Dismiss ();
				waitingDialog = null;
			}
		}

		protected override void OnDestroy ()
		{
			HideWaiting ();
			base.OnDestroy ();
		}

		public bool Waiting {
			get{ return waitingDialog != null; }
		}

		public virtual Task<string> LoadPushId ()
		{
			return Task.FromResult<string> (null);
		}

		public virtual Task<string[]> LoadHtmlAsync (string url)
		{
			return Task.FromResult<string[]> (null);
		}

		public string GetAndroidId() {
			try {
				var androidId = Android.Provider.Settings.Secure.GetString(ContentResolver, Android.Provider.Settings.Secure.AndroidId);
				if (androidId.Length < 15 || androidId == "9774d56d682e549c") return null;
				return androidId;
			} catch(System.Exception ex) {
				return null;
			}
		}
	}

	public class PCLLoggerAndroid : IPCLLogger {

		#region implemented members of IPCLLogger

		public void WriteLog (string text)
		{
			System.Console.WriteLine (text);
		}
		#endregion
	}

	public class PCLDeviceAndroid : IPCLDevice {

		#region implemented members of IPCLDevice

		public bool IsPad ()
		{
			return true;
		}

		public string GetLanguage ()
		{
			return Application.Context.Resources.Configuration.Locale.Language;
		}

		public string GetLocale ()
		{
			return Application.Context.Resources.Configuration.Locale.ToString();
		}

		public string GetCountry ()
		{
			return Application.Context.Resources.Configuration.Locale.Country;
		}

		public string GetClientVersion ()
		{
			return Application.Context.PackageManager.GetPackageInfo(Application.Context.PackageName, 0).VersionName;
		}

		public string GetModelName ()
		{
			return Build.Model;
		}

		public int GetOSType ()
		{
			return 1;
		}

		#endregion
	}

	public class PCLSaverAndroid : IPCLSaver {
		#region implemented members of IPCLSaver

		public void Save (string key, string value)
		{
			var pref = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences (Application.Context);
			var editor = pref.Edit();
			editor.PutString(key, value);
			editor.Commit();
		}

		public string Load (string key)
		{
			var pref = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences (Application.Context);
			return pref.GetString(key, string.Empty);
		}

		public void SaveToBackup (string key, string value)
		{
			var pref = Application.Context.GetSharedPreferences("BackupPreferenceName", FileCreationMode.Private);
			var editor = pref.Edit();
			editor.PutString(key, value);
			editor.Commit();
			var backupManager = new Android.App.Backup.BackupManager(Application.Context);
			backupManager.DataChanged ();
		}

		public string LoadFromBackup (string key)
		{
			var pref = Application.Context.GetSharedPreferences("BackupPreferenceName", FileCreationMode.Private);
			return pref.GetString(key, string.Empty);
		}

		public string LoadFromKeychain(string key)
		{
			return string.Empty;
		}

		public void SaveToKeychain(string key, string value)
		{
		}
		#endregion
	}

	public class PCLCryptoAndroid : IPCLCrypto {
		#region implemented members of IPCLCrypto

		public string Encrypt (string clearText, byte[] key)
		{
			if (string.IsNullOrEmpty(clearText)) return null;

			try {
				using (var rijndael = new System.Security.Cryptography.RijndaelManaged())
				{
					rijndael.Key = key;
					using (var msEncrypt = new System.IO.MemoryStream())
					{
						using (var csEncrypt = new System.Security.Cryptography.CryptoStream(msEncrypt, rijndael.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write))
						{
							using (var swEncrypt = new System.IO.StreamWriter(csEncrypt, Encoding.UTF8))
							{
								swEncrypt.Write(clearText);
							}
						}
						return string.Format("{0}{1}",
							Convert.ToBase64String(rijndael.IV),
							Convert.ToBase64String(msEncrypt.ToArray()));
					}
				}
			}
			catch(System.Exception ex)
			{
				return null;
			}
		}

		public string Decrypt (string cipherText, byte[] key)
		{
			if (string.IsNullOrEmpty(cipherText) || cipherText.Length < 25) return null;

			try {
				byte[] vector = Convert.FromBase64String(cipherText.Substring(0, 24));
				byte[] bytes = Convert.FromBase64String(cipherText.Substring(24));

				using (var rijndael = new System.Security.Cryptography.RijndaelManaged()) {
					rijndael.Key = key;
					rijndael.IV = vector;
					using (var ms = new System.IO.MemoryStream(bytes)) {
						using (var cs = new System.Security.Cryptography.CryptoStream(ms, rijndael.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Read)) {
							using (var sr = new StreamReader (cs, Encoding.UTF8)) {
								return sr.ReadToEnd ();
							}
						}
					}
				}
			} catch(System.Exception ex){
				return null;
			}
		}
		#endregion
	}

	public class PCLFileAndroid : IPCLFile {
		#region implemented members of IPCLFile

		public Stream OpenRead (string path)
		{
			return System.IO.File.OpenRead (path);
		}

		public IEnumerable<string> EnumerateFiles (string path)
		{
			return Directory.EnumerateFiles (path, "*.*", SearchOption.TopDirectoryOnly);
		}

		public void WriteAllBytes (string path, byte[] bytes)
		{
			try {
				System.IO.File.WriteAllBytes (path, bytes);
			} catch (System.Exception ex) {
				PCLLogger.WriteLog (ex.ToString ());
				throw;
			}
		}

		public void CreateDirectory (string path)
		{
			System.IO.Directory.CreateDirectory (path);
		}

		public List<string> GetDirectories (string path)
		{
			var result = new List<string> ();
			var directory = new System.IO.DirectoryInfo(path);
			foreach (var d in directory.EnumerateDirectories()) {
				result.Add (d.Name);
			}
			return result;
		}

		public List<string> GetFiles (string path)
		{
			var result = new List<string> ();
			var directory = new System.IO.DirectoryInfo(path);
			foreach (var f in directory.EnumerateFiles()) {
				result.Add (f.Name);
			}
			return result;
		}


		public async Task CopyAsync(string src, string dest) {
			using (var s = new System.IO.FileStream (src, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read, 524288, true)) {
				using (var d = new System.IO.FileStream (dest, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None, 524288, true)) {
					await s.CopyToAsync (d);
				}
			}
		}

		public bool FileExists (string path)
		{
			return System.IO.File.Exists (path);
		}

		public void DeleteFile (string path)
		{
			try {
				System.IO.File.Delete (path);
			} catch (System.Exception ex) {
				PCLLogger.WriteLog (ex.ToString ());
			}
		}

		public void DeleteDirectory (string path)
		{
			System.IO.Directory.Delete (path, true);
		}

		public bool DirectoryExists (string path)
		{
			return System.IO.Directory.Exists (path);
		}

		public string GetDocumentFolder ()
		{
			return "/" + GetDownloadFolder ().Split (new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries) [0];
		}

		public string GetDownloadFolder ()
		{
			return System.IO.Path.Combine (global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "AirComix");
		}

		public string GetLibraryFolder ()
		{
			return global::Android.App.Application.Context.FilesDir.AbsolutePath;
		}

		public Stream CreateFile (string path)
		{
			return System.IO.File.Create (path);
		}

		public void MoveFile (string src, string to) {
			try {
				System.IO.File.Move (src, to);
			} catch (System.Exception ex) {
				PCLLogger.WriteLog (ex.ToString ());
			}
		}

		public byte[] ReadAllBytes (string path)
		{
			try {
				return System.IO.File.ReadAllBytes (path);
			} catch (System.Exception ex) {
				return null;
			}
		}
		#endregion
	}

	public class PCLImageAndroid : IPCLImage {
		#region implemented members of IPCLImage

		public async Task<int[]> GetRemoteImageSize (string url)
		{
			using var client = new System.Net.Http.HttpClient ();
			using var request = new System.Net.Http.HttpRequestMessage (System.Net.Http.HttpMethod.Get, url);
			using var response = await client.SendAsync (request);
			using var stream = await response.Content.ReadAsStreamAsync ();
			var options = new global::Android.Graphics.BitmapFactory.Options { InJustDecodeBounds = true };
			await global::Android.Graphics.BitmapFactory.DecodeStreamAsync(stream, new global::Android.Graphics.Rect(), options);
			return new int[]{ options.OutWidth, options.OutHeight };
		}

		public int[] GetImageSize (string path)
		{
			var options = new global::Android.Graphics.BitmapFactory.Options { InJustDecodeBounds = true };
			global::Android.Graphics.BitmapFactory.DecodeFile(path, options);
			return new int[]{ options.OutWidth, options.OutHeight };
		}
		#endregion
	}
}
