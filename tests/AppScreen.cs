using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xunit;

namespace OtakusRoom.Tests
{
	// Drives the app's own screens in the Android stand-in, as a user would.
	static class AppScreen
	{
		public static string Picture(string name)
		{
			return Path.Combine(AppContext.BaseDirectory, "data", name);
		}

		// a file on the device that no picture decoder reads
		public static string NotAPicture()
		{
			var path = Path.Combine(Droid.DataDir, "notes.jpg");
			File.WriteAllText(path, "not a picture");
			return path;
		}

		// starts the app on a new device: agrees to the terms and reads the new version's notice
		public static MainActivity Launch(string language = "en")
		{
			Droid.NewDevice(language);
			return Restart();
		}

		// starts the app again on the same device
		public static MainActivity Restart()
		{
			Droid.NewProcess();
			var main = (MainActivity)AndroidHost.StartLauncher(typeof(MainActivity).Assembly);
			while (Idle() && AndroidHost.Dialogs.Count > 0)
				AndroidHost.AnswerDialog(0);
			return main;
		}

		// from the main screen: search, then the operators' room
		public static void EnterOperators()
		{
			TapText("Search rooms");
			TapText("Operators");
			Assert.IsType<RoomActivity>(Current);
		}

		// from a room: write a post and upload it
		public static void WritePost(string text)
		{
			Tap(Resource.Id.RightButton);
			Type(text);
			Tap(Resource.Id.RightButton);
		}

		public static bool Idle()
		{
			return AndroidHost.RunUntilIdle();
		}

		public static Activity Current
		{
			get { return AndroidHost.CurrentActivity; }
		}

		public static T View<T>(int id) where T : View
		{
			return Current.FindViewById<T>(id);
		}

		public static string Text(int id)
		{
			return View<TextView>(id).Text;
		}

		public static void Tap(int id)
		{
			Tap(View<View>(id));
		}

		public static void Tap(View view)
		{
			Assert.True(view.Visibility == ViewStates.Visible, "the view is not shown");
			view.PerformClick();
			Idle();
		}

		// a view without an id, by its text
		public static void TapText(string text)
		{
			Tap(Views(Current.Window.DecorView).OfType<TextView>().First(v => v.Text == text));
		}

		public static void Type(string text)
		{
			View<EditText>(Resource.Id.input).Text = text;
		}

		static IEnumerable<View> Views(View view)
		{
			yield return view;
			if (view is ViewGroup group)
				for (int i = 0; i < group.ChildCount; i++)
					foreach (var child in Views(group.GetChildAt(i)))
						yield return child;
		}

		public static ListView List
		{
			get { return View<ListView>(Resource.Id.ListView); }
		}

		public static int Rows
		{
			get { return List.Adapter.Count; }
		}

		public static View Row(int position)
		{
			return AndroidHost.Row(List, position);
		}

		public static string RowText(int position, int id)
		{
			return Row(position).FindViewById<TextView>(id).Text;
		}

		public static void TapInRow(int position, int id)
		{
			Tap(Row(position).FindViewById<View>(id));
		}

		public static void Item(int position)
		{
			AndroidHost.ClickItem(List, position);
			Idle();
		}

		public static void ScrollToEnd()
		{
			AndroidHost.Scroll(List, int.MaxValue);
			Idle();
		}

		public static void Pull()
		{
			AndroidHost.Pull((PullToRefresharp.Android.Widget.ListView)List);
			Idle();
		}

		public static void Back()
		{
			AndroidHost.Back();
			Idle();
		}

		public static void Pick(string path)
		{
			Assert.NotNull(AndroidHost.PendingPick);
			AndroidHost.AnswerPick(path);
			Idle();
		}

		// the dialog on top, answered
		public static string Answer(int which)
		{
			Idle();
			var dialog = AndroidHost.Dialogs.LastOrDefault();
			Assert.NotNull(dialog);
			AndroidHost.AnswerDialog(which);
			Idle();
			return dialog.Message ?? string.Join("|", dialog.Items);
		}
	}
}
