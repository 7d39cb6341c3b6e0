// The host example: starts the app's launcher activity in the Android stand-in, reads typed lines,
// runs each on the main loop until idle and prints the screen as text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Android.App;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace OtakusRoom.Example
{
	static class Program
	{
		const string Help = "commands: tap <id|text> [row], hold <id|text> [row], type <id> <text>, enter <id>, item <row>, menu <row>, answer <n>, pick <file>, push <json>, token, notification, back, menukey, scroll, pull, quit";
		/// <summary>
		/// Counts of toasts and opened intents already printed, so Print shows only new ones.
		/// Notifications are tracked by reference, so two equal-looking notifications each print
		/// once.
		/// </summary>
		static int toastsShown, intentsShown;
		static readonly HashSet<object> notificationsShown = new HashSet<object>(ReferenceEqualityComparer.Instance);

		/// <summary>
		/// Each command runs and then the main loop runs until idle before the screen is printed. A
		/// failing command prints "! " with its message and the loop goes on; end of input or
		/// "quit" ends it.
		/// </summary>
		static void Main()
		{
			Console.OutputEncoding = Encoding.UTF8;
			AndroidHost.StartLauncher(typeof(MainActivity).Assembly);
			AndroidHost.RunUntilIdle();
			Print();
			Console.WriteLine(Help);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0)
					continue;
				if (line == "quit")
					break;
				Console.WriteLine("> " + line);
				try
				{
					Run(line);
				}
				catch (Exception e)
				{
					Console.WriteLine("! " + e.Message);
				}
				AndroidHost.RunUntilIdle();
				Print();
			}
		}

		static ListView List()
		{
			// The first list on the current screen; commands that need a row throw when there is
			// none.
			return Views(Root(AndroidHost.CurrentActivity)).OfType<ListView>().FirstOrDefault() ?? throw new InvalidOperationException("no list on this screen");
		}

		static View Root(Activity activity)
		{
			return activity?.Window.DecorView;
		}

		// the views under a view, depth first, rows of lists left out
		static IEnumerable<View> Views(View view)
		{
			if (view == null)
				yield break;
			yield return view;
			if (view is ViewGroup group && !(view is AbsListView))
				for (int i = 0; i < group.ChildCount; i++)
					foreach (var child in Views(group.GetChildAt(i)))
						yield return child;
		}

		static string Name(View view)
		{
			// Keeps the part after the last '/' of the resource name, so "pkg:id/Upload" gives
			// "Upload"; views with an id of 0 or less have no name.
			return view.Id > 0 ? AndroidHost.ResourceName(view.Id)?.Split('/').Last() : null;
		}

		static bool Shown(View view)
		{
			// A view counts as shown only if it and every parent up to the root are Visible.
			for (var v = view; v != null; v = v.Parent)
				if (v.Visibility != ViewStates.Visible)
					return false;
			return true;
		}

		static View Find(string name, string row)
		{
			// With a row, the search runs inside that list row; otherwise over the whole screen.
			// An id name is tried before an exact text match.
			var root = row == null ? Root(AndroidHost.CurrentActivity) : AndroidHost.Row(List(), int.Parse(row));
			var views = Views(root).Where(Shown).ToList();
			return views.FirstOrDefault(v => Name(v) == name)
				?? views.FirstOrDefault(v => (v as TextView)?.Text == name)
				?? throw new InvalidOperationException("no view " + name);
		}

		static void Run(string line)
		{
			// At most three parts, so the last keeps its spaces: "type Input hello world" sets
			// "hello world".
			var words = line.Split(' ', 3);
			string Arg(int i) => words.Length > i ? words[i] : null;
			if (words[0] == "tap" || words[0] == "hold")
			{
				// the name may have spaces; a last word that is a number is the row
				var rest = line.Substring(words[0].Length + 1);
				// "tap Send 2" becomes name "Send" and row "2", while "tap Load more" keeps "Load
				// more" as the name; a lone number such as "tap 3" has no space before it and
				// stays a name.
				var last = rest.LastIndexOf(' ');
				int row;
				words = last > 0 && int.TryParse(rest.Substring(last + 1), out row)
					? new[] { words[0], rest.Substring(0, last), row.ToString() }
					: new[] { words[0], rest };
			}
			switch (words[0])
			{
				case "tap": Find(Arg(1), Arg(2)).PerformClick(); break;
				case "hold": Find(Arg(1), Arg(2)).PerformLongClick(); break;
				// A typed backslash followed by n becomes a real line break.
				case "type": ((TextView)Find(Arg(1), null)).Text = (Arg(2) ?? string.Empty).Replace("\\n", "\n"); break;
				case "enter": ((TextView)Find(Arg(1), null)).OnEditorAction(Android.Views.InputMethods.ImeAction.Search); break;
				case "item": AndroidHost.ClickItem(List(), int.Parse(Arg(1))); break;
				case "menu": AndroidHost.CurrentActivity.OpenContextMenu(AndroidHost.Row(List(), int.Parse(Arg(1)))); break;
				case "answer": AndroidHost.AnswerDialog(int.Parse(Arg(1))); break;
				// Skips the five characters of "pick " (and "push " below) and keeps the rest as
				// given.
				case "pick": AndroidHost.AnswerPick(Path.GetFullPath(line.Substring(5).Trim())); break;
				case "push": AndroidHost.DeliverPush(typeof(GcmMessageService), new Dictionary<string, string>() { { "OtakuPushData", line.Substring(5).Trim() } }); break;
				case "token": AndroidHost.RefreshToken(typeof(GcmTokenService)); break;
				// Opens the intent of the most recent notification; with none posted, Last throws
				// and Main prints the error.
				case "notification": AndroidHost.Launch(AndroidHost.Notifications.Last().ContentIntent.Intent); break;
				case "back": AndroidHost.Back(); break;
				case "menukey": AndroidHost.Key(Keycode.Menu); break;
				// int.MaxValue asks the list to scroll as far as it can.
				case "scroll": AndroidHost.Scroll(List(), int.MaxValue); break;
				case "pull": AndroidHost.Pull((PullToRefresharp.Android.Widget.ListView)List()); break;
				default: Console.WriteLine(Help); break;
			}
		}

		/// <summary>
		/// Text views show their quoted text, marked bold when it is, or their hint in parentheses
		/// when empty. Images show bitmap size or drawable name. Other views with nothing to show
		/// give null, except buttons, which print as "".
		/// </summary>
		static string Describe(View view)
		{
			var name = Name(view);
			string what = null;
			if (view is TextView text)
				what = string.IsNullOrEmpty(text.Text) ? (string.IsNullOrEmpty(text.Hint) ? null : "(" + text.Hint + ")") : "\"" + text.Text + "\"" + (text.IsBold ? " bold" : "");
			else if (view is ImageView image)
				what = image.Bitmap != null ? "picture " + image.Bitmap.Width + "x" + image.Bitmap.Height : image.DrawableId != 0 ? AndroidHost.ResourceName(image.DrawableId) : null;
			if (what == null && !(view is Button))
				return null;
			return (name != null ? "[" + name + "] " : "") + (what ?? "\"\"");
		}

		static void Print()
		{
			var activity = AndroidHost.CurrentActivity;
			Console.WriteLine("== " + (activity == null ? "(no activity)" : activity.GetType().Name));
			foreach (var view in Views(Root(activity)).Where(Shown))
			{
				var text = Describe(view);
				if (text != null)
					Console.WriteLine("  " + text);
				// Views skips list rows, so rows are printed here with their adapter positions,
				// FirstVisiblePosition plus the child index.
				if (view is ListView list)
					for (int i = 0; i < list.ChildCount; i++)
						Console.WriteLine("  #" + (list.FirstVisiblePosition + i) + " " + string.Join("  ", Views(list.GetChildAt(i)).Where(Shown).Select(Describe).Where(t => t != null)));
			}
			// Dialogs are reprinted every time while open, unlike toasts and intents, which print
			// once.
			foreach (var dialog in AndroidHost.Dialogs)
				Console.WriteLine("  dialog: " + dialog);
			var toasts = AndroidHost.Toasts;
			foreach (var toast in toasts.Skip(toastsShown))
				Console.WriteLine("  toast: " + toast);
			toastsShown = toasts.Count;
			var intents = AndroidHost.OpenedIntents;
			foreach (var intent in intents.Skip(intentsShown))
				Console.WriteLine("  opened: " + intent);
			intentsShown = intents.Count;
			foreach (var notification in AndroidHost.Notifications)
				if (notificationsShown.Add(notification))
					Console.WriteLine("  notification: " + notification);
		}
	}
}
