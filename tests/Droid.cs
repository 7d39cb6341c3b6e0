using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Threading.Tasks;
using Android.Runtime;
using Melvibex.PCLController;
using OtakusRoom;
using OtakuServerStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OtakusRoom.Tests
{
	// Starts the Android stand-in as the app does, on a fresh data folder, and pumps its main loop.
	static class Droid
	{
		static readonly string root = Path.Combine(Path.GetTempPath(), "otakusroom-tests-" + Environment.ProcessId);

		// the board server stand-in listens here while a test runs one; else requests fail at once
		public const int ServerPort = 31297;

		static Droid()
		{
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ServerPort);
		}

		public static OtakuServer Server(ServerOptions options = null)
		{
			options = options ?? new ServerOptions() { MinSecondsBetweenWrites = 0 };
			options.Port = ServerPort;
			var server = new OtakuServer(options);
			server.Start();
			return server;
		}

		// a started device with its controller, registered with the server
		public static OtakuController SignIn(string language = "en", string androidId = null)
		{
			var controller = new OtakuController(Start(language, language == "en" ? "US" : language.ToUpper(), androidId));
			Assert.True(Wait(controller.Loading()) > 0);
			return controller;
		}

		public static string DataDir { get; private set; }

		// a new device: its own data folder and Android id
		public static void NewDevice(string language = "en", string country = "US", string androidId = null)
		{
			Environment.SetEnvironmentVariable("ANDROID_ID", androidId ?? Guid.NewGuid().ToString("N").Substring(0, 16));
			DataDir = Path.Combine(root, Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("ANDROID_DATA_DIR", DataDir);
			Environment.SetEnvironmentVariable("ANDROID_LANGUAGE", language);
			Environment.SetEnvironmentVariable("ANDROID_COUNTRY", country);
			NewProcess();
		}

		// what a process keeps in memory is gone: the lists the controller caches, the image retries
		public static void NewProcess()
		{
			AndroidHost.Reset();
			foreach (var field in typeof(OtakuController).GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => f.Name.StartsWith("_")))
				field.SetValue(null, null);
			((List<long>)typeof(OtakuController).GetField("deletePostList", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
			LazyImageView.ResetRetryCounter();
			typeof(Translator).GetField("_target", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			foreach (var table in new[] { "table", "reverseTable" })
				((Dictionary<string, string>)typeof(Translator).GetField(table, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
		}

		public static PCLControllerAndroid Start(string language = "en", string country = "US", string androidId = null)
		{
			NewDevice(language, country, androidId);
			var activity = (PCLControllerAndroid)AndroidHost.Start(typeof(PCLControllerAndroid));
			AndroidHost.RunUntilIdle();
			if (PCLLocal.localTable.Count == 0)
				PCLLocal.MakeTable(typeof(OtakuController).Assembly, "en");
			return activity;
		}

		// pumps the main loop until the task is done
		public static T Wait<T>(Task<T> task, int timeoutMs = 20000)
		{
			var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
			while (!task.IsCompleted && DateTime.UtcNow < deadline)
				AndroidHost.RunUntilIdle(100);
			Assert.True(task.IsCompleted, "the task did not finish");
			return task.Result;
		}

		// the message of the dialog on top, answered with the given button or item
		public static string Answer(int which)
		{
			var deadline = DateTime.UtcNow.AddSeconds(20);
			while (AndroidHost.Dialogs.Count == 0 && DateTime.UtcNow < deadline)
				AndroidHost.RunUntilIdle(100);
			var dialog = AndroidHost.Dialogs.LastOrDefault();
			Assert.NotNull(dialog);
			var message = dialog.Message;
			AndroidHost.AnswerDialog(which);
			AndroidHost.RunUntilIdle();
			return message;
		}
	}
}
