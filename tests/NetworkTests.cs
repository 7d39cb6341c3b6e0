/*
 * Runs the controller against the board server that Droid.Server starts on the port Droid routes
 * HTTP through. It checks the Loading handshake (minimum version, server down, notices,
 * registration), write refusals, link checks, room search, delete rights, muting, translation, and
 * values computed by the server. Each server is disposed at the end of its using block, freeing
 * the port for the next test; the assembly attribute in Droid keeps tests from running in
 * parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Runtime;
using Melvibex.PCLController;
using OtakusRoom;
using OtakuServerStandIn;
using Xunit;

namespace OtakusRoom.Tests
{
	// The controller's network rules and error paths, against the board server stand-in.
	public class NetworkTests
	{
		/// <summary>
		/// The write interval starts at 0 so back-to-back posts are accepted, which is the default
		/// Droid.Server uses, before the test applies its own settings.
		/// </summary>
		static ServerOptions Options(Action<ServerOptions> set)
		{
			var options = new ServerOptions() { MinSecondsBetweenWrites = 0 };
			set(options);
			return options;
		}

		[Fact]
		public void AnOldClientIsSentToTheStore()
		{
			// A server requiring version 2.0 makes Loading show checkserver_version and yield 0.
			// It also opens exactly one intent, a Play Store link.
			using (Droid.Server(Options(o => o.MinimumClientVersion = "2.0")))
			{
				var controller = new OtakuController(Droid.Start());
				var loading = controller.Loading();
				Assert.Equal(PCLLocal.GetString("checkserver_version"), Droid.Answer(0));
				Assert.Equal(0, Droid.Wait(loading));
				Assert.StartsWith("https://play.google.com/store/apps/", AndroidHost.OpenedIntents.Single().DataString);
			}
		}

		[Fact]
		public void ServerDownAndNoticesAreShown()
		{
			// When the server is down, Loading shows checkserver_serverdown and yields 0. A set
			// notice replaces that message.
			using (Droid.Server(Options(o => o.ServerDown = true)))
			{
				var controller = new OtakuController(Droid.Start());
				var loading = controller.Loading();
				Assert.Equal(PCLLocal.GetString("checkserver_serverdown"), Droid.Answer(0));
				Assert.Equal(0, Droid.Wait(loading));
			}
			using (Droid.Server(Options(o => { o.ServerDown = true; o.Notice = "Back at noon."; })))
			{
				var controller = new OtakuController(Droid.Start());
				var loading = controller.Loading();
				Assert.Equal("Back at noon.", Droid.Answer(0));
				Assert.Equal(0, Droid.Wait(loading));
			}
			// A notice on a running server is shown, but Loading goes on to yield 1 and register
			// one user.
			using (var server = Droid.Server(Options(o => o.Notice = "New rooms are open.")))
			{
				var controller = new OtakuController(Droid.Start());
				var loading = controller.Loading();
				Assert.Equal("New rooms are open.", Droid.Answer(0));
				Assert.Equal(1, Droid.Wait(loading));
				Assert.Single(server.Users);
			}
		}

		[Fact]
		public void AUserIsRegisteredOnceAndRestoredByAndroidId()
		{
			using (var server = Droid.Server())
			{
				// A second Loading on the same activity returns the saved user number. The server
				// still holds one user and maps the Android id to the saved device id.
				var controller = Droid.SignIn("en", "a1b2c3d4e5f60718");
				var userNo = controller.GetSavedUserNo();
				var deviceId = controller.GetSavedDeviceId();
				Assert.Equal(userNo, Droid.Wait(new OtakuController(AndroidHost.CurrentActivity as PCLControllerAndroid).Loading()));
				Assert.Single(server.Users);
				Assert.Equal(deviceId, server.Devices[AndroidHost.AndroidId]);

				// the preferences are wiped: the device id comes back from the Android id
				var again = Droid.SignIn("en", "a1b2c3d4e5f60718");
				// SignIn makes a new data folder, yet the same Android id makes the server hand
				// back the earlier device id and user number without adding a user.
				Assert.Equal(deviceId, again.GetSavedDeviceId());
				Assert.Equal(userNo, again.GetSavedUserNo());
				Assert.Single(server.Users);
			}
		}

		[Fact]
		public void WriteResultStatesShowTheirMessages()
		{
			// Files are limited to 100 bytes and writes must be 60 seconds apart. Empty text fails
			// with writereply_invaliddata, and pic.jpg fails with
			// writereply_filesizelimitexceeded.
			using (var server = Droid.Server(Options(o => { o.MaxFileBytes = 100; o.MinSecondsBetweenWrites = 60; })))
			{
				var controller = Droid.SignIn();
				controller.EnterRoom(2198, "운영자");

				var empty = controller.MakeContent(string.Empty, new List<string>());
				Assert.Equal(PCLLocal.GetString("writereply_invaliddata"), Droid.Answer(0));
				Assert.Equal(0, Droid.Wait(empty));

				var large = controller.MakeContent("big picture", new List<string>() { Path.Combine(AppContext.BaseDirectory, "data", "pic.jpg") });
				Assert.Equal(PCLLocal.GetString("writereply_filesizelimitexceeded"), Droid.Answer(0));
				Assert.Equal(0, Droid.Wait(large));

				// The first post passes, but the second falls inside the 60 seconds and is
				// refused, so the server stores only "first".
				Assert.True(Droid.Wait(controller.MakeContent("first", new List<string>())) > 0);
				var fast = controller.MakeContent("second", new List<string>());
				Assert.Equal(PCLLocal.GetString("writereply_toomanywrite"), Droid.Answer(0));
				Assert.Equal(0, Droid.Wait(fast));
				Assert.Equal(new[] { "first" }, server.Contents.Select(c => c.MessageText));
			}
		}

		[Fact]
		public void OffensiveAndUnreadableLinksAreRefused()
		{
			using (var server = Droid.Server())
			{
				var controller = Droid.SignIn();
				controller.EnterRoom(2198, "운영자");

				// A link whose host looks offensive is refused with error_offensiveurl.
				var offensive = controller.MakeContent("look\nhttp://free.porn.example/x", new List<string>());
				Assert.Equal(PCLLocal.GetString("error_offensiveurl"), Droid.Answer(0));
				Assert.Equal(0, Droid.Wait(offensive));

				// A search link with an empty query is refused with error_naverblog, and neither
				// refused post reaches the server.
				var unreadable = controller.MakeContent(OtakuConstant.NaverUrlHead + "where=blog&query=", new List<string>());
				Assert.Equal(PCLLocal.GetString("error_naverblog"), Droid.Answer(0));
				Assert.Equal(0, Droid.Wait(unreadable));
				Assert.Empty(server.Contents);

				// With a query the post is stored, and its link title is the link's host and path.
				var boardNo = Droid.Wait(controller.MakeContent("read this\n" + OtakuConstant.NaverUrlHead + "where=blog&query=anime", new List<string>()));
				Assert.Equal("search.naver.com/search.naver", server.Contents.Single(c => c.BoardNo == boardNo).Link.Title);
			}
		}

		[Fact]
		public void SearchRoomRefusesShortSpecialAndRepeatedKeywords()
		{
			using (Droid.Server())
			{
				var controller = Droid.SignIn();
				// An empty keyword is too short, and "A-B" fails the same special-character rule
				// as room names. Both show a dialog and yield null.
				var empty = controller.SearchRoom(string.Empty);
				Assert.Equal(PCLLocal.GetString("search_room_input_short"), Droid.Answer(0));
				Assert.Null(Droid.Wait(empty));

				var special = controller.SearchRoom("A-B");
				Assert.Equal(PCLLocal.GetString("search_room_input_esc"), Droid.Answer(0));
				Assert.Null(Droid.Wait(special));

				// Repeating the last keyword yields null without a dialog, so no second search
				// result appears.
				Assert.Single(Droid.Wait(controller.SearchRoom("운영")), room => room.RoomNo == 2198);
				Assert.Null(Droid.Wait(controller.SearchRoom("운영")));
				Assert.Empty(AndroidHost.Dialogs);
			}
		}

		[Fact]
		public void OnlyTheWriterCanDeleteAPost()
		{
			using (var server = Droid.Server())
			{
				var writer = Droid.SignIn();
				writer.EnterRoom(2198, "운영자");
				var boardNo = Droid.Wait(writer.MakeContent("mine", new List<string>()));

				// SignIn starts a new device, so this controller has another user number and finds
				// the writer's post in the room list.
				var other = Droid.SignIn();
				var content = Droid.Wait(other.LoadContentList(2198)).Single();
				// Delete by a non-writer returns false with no dialog, and the server records no
				// deletion.
				Assert.False(Droid.Wait(other.DeletePosting(content)));
				Assert.Empty(AndroidHost.Dialogs);
				Assert.DoesNotContain(boardNo, server.DeletedBoards);
			}
		}

		[Fact]
		public void AMutedBoardGetsNoHistoryRow()
		{
			using (var server = Droid.Server())
			{
				var writer = Droid.SignIn();
				writer.EnterRoom(2198, "운영자");
				var muted = Droid.Wait(writer.MakeContent("quiet please", new List<string>()));
				var open = Droid.Wait(writer.MakeContent("talk to me", new List<string>()));
				// Muting the first board switches its toggle text to unmute_board.
				Droid.Wait(writer.ToggleMuteBoard(muted).ContinueWith(t => 0));
				Assert.Equal(PCLLocal.GetString("unmute_board"), writer.ToggleMuteBoardText(muted));
				var writerNo = writer.GetSavedUserNo();

				var replier = Droid.SignIn();
				Assert.True(Droid.Wait(replier.MakeReply(muted, writerNo, new List<int>(), "hello", null)));
				Assert.True(Droid.Wait(replier.MakeReply(open, writerNo, new List<int>(), "hello", null)));
				// Replies land on both boards, but a history row for the writer exists only for
				// the board left open.
				Assert.Equal(new[] { open }, server.Histories.Where(h => h.UserNo == writerNo).Select(h => h.What));
			}
		}

		[Fact]
		public void TranslateTogglesBetweenTranslationAndOriginal()
		{
			using (Droid.Server())
			{
				Droid.Start("ko", "KR");
				// Each line of the result carries the target language prefix; toggling the
				// translated text gives the original back.
				var translated = Droid.Wait(Translator.ToggleTranslate("hello\nworld", CancellationToken.None));
				Assert.Equal("[ko] hello\n[ko] world", translated);
				Assert.Equal("hello\nworld", Droid.Wait(Translator.ToggleTranslate(translated, CancellationToken.None)));
			}

			// a translator that answers with a page, not a translation: the text stays as it is, also when asked again
			var page = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, Droid.ServerPort);
			// A bare listener on the same port answers the next request with an HTML page.
			page.Start();
			_ = System.Threading.Tasks.Task.Run(() =>
			{
				using (var client = page.AcceptTcpClient())
				using (var stream = client.GetStream())
				{
					var reader = new StreamReader(stream);
					// The request headers are read up to the blank line before the single reply is
					// written; only one connection is accepted.
					while (reader.ReadLine() != string.Empty) { }
					var body = "<html>busy</html>";
					var answer = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/html\r\nConnection: close\r\nContent-Length: " + body.Length + "\r\n\r\n" + body);
					stream.Write(answer, 0, answer.Length);
				}
			});
			try
			{
				Assert.Equal("good\nbye", Droid.Wait(Translator.ToggleTranslate("good\nbye", CancellationToken.None)));
				Assert.Equal("good\nbye", Droid.Wait(Translator.ToggleTranslate("good\nbye", CancellationToken.None)));
			}
			finally
			{
				// Stopping in finally frees the port even when an assertion fails.
				page.Stop();
			}
		}

		[Fact]
		public void ControllerCallsGiveBackWhatTheServerComputed()
		{
			using (var server = Droid.Server())
			{
				var writer = Droid.SignIn();
				writer.EnterRoom(2198, "운영자");
				// The post carries pic.png, and LoadRoomInfo for its board reports the room it was
				// written in.
				var boardNo = Droid.Wait(writer.MakeContent("a post", new List<string>() { Path.Combine(AppContext.BaseDirectory, "data", "pic.png") }));
				Assert.Equal("운영자", Droid.Wait(writer.LoadRoomInfo(boardNo)).RoomName);
				// The server stores the nickname trimmed, and the user picture byte for byte as
				// read from pic.jpg.
				Assert.True(Droid.Wait(writer.ChangeNickName(" Night owl ")));
				Assert.Equal("Night owl", server.Users[writer.GetSavedUserNo()].ProfileText);
				Assert.True(Droid.Wait(writer.ChangeUserPicture(Path.Combine(AppContext.BaseDirectory, "data", "pic.jpg"))));
				Assert.Equal(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "data", "pic.jpg")), server.Users[writer.GetSavedUserNo()].Picture);

				var replier = Droid.SignIn();
				Assert.True(Droid.Wait(replier.MakeReply(boardNo, writer.GetSavedUserNo(), new List<int>(), "a reply", null)));
				Assert.Equal(new[] { "a reply" }, Droid.Wait(replier.LoadReplyList(boardNo)).Select(r => r.MessageText));
				// Follow writes to the static list of the current process, so the replier's follow
				// timeline includes room 2198 with the post and its single file.
				OtakuController.Follow(2198);
				var followed = Droid.Wait(replier.LoadFollowTimelineList());
				Assert.Equal(boardNo, followed.Single(c => c.RoomNo == 2198).BoardNo);
				Assert.Single(followed.Single(c => c.RoomNo == 2198).FileNameList);
			}
		}
	}
}
