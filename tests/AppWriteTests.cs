/*
 * Covers writing, editing and replying. Each test launches on a new device, enters room 2198 with
 * EnterOperators and works in the write, edit or post screen. There, RightButton or upload sends,
 * and GalleryButton with Pick attaches a picture. Results are checked both on the list rows and in
 * server.Contents or server.Replies.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Melvibex.PCLController;
using OtakuServerStandIn;
using Xunit;
using static OtakusRoom.Tests.AppScreen;

namespace OtakusRoom.Tests
{
	// Writing, editing and replying, from the app's own screens.
	public class AppWriteTests
	{
		[Fact]
		public void WriteTextPictureAndLinkPostsAndKeepTheDraft()
		{
			using (var server = Droid.Server())
			{
				Launch();
				EnterOperators();

				// The room's right button opens the write screen; typing then Back keeps the text
				// as a draft, and reopening shows it again.
				Tap(Resource.Id.RightButton);
				Assert.IsType<WriteActivity>(Current);
				Type("a draft");
				Back();
				Tap(Resource.Id.RightButton);
				Assert.Equal("a draft", View<EditText>(Resource.Id.input).Text);

				// Type replaces the draft's text; the picked picture shows as a preview before
				// sending.
				Type("with a picture");
				Tap(Resource.Id.GalleryButton);
				Pick(Picture("pic.jpg"));
				Assert.Equal(ViewStates.Visible, View<ImageView>(Resource.Id.UploadPicture).Visibility);
				Assert.NotNull(View<ImageView>(Resource.Id.UploadPicture).Bitmap);
				// Sending returns to the room with the new post on top, and the server keeps one
				// file name for it.
				Tap(Resource.Id.RightButton);
				Assert.IsType<RoomActivity>(Current);
				Assert.Equal("with a picture", RowText(0, Resource.Id.ContentText));
				Assert.Equal(ViewStates.Visible, Row(0).FindViewById<View>(Resource.Id.ContentPicture).Visibility);
				Assert.Single(server.Contents.Single().FileNameList);

				// After a post is sent, the write screen opens empty, so the draft is gone.
				Tap(Resource.Id.RightButton);
				Assert.Equal(string.Empty, View<EditText>(Resource.Id.input).Text);
				// The link on the second line is shown without its scheme as the title, with its
				// host beside it, and no picture.
				Type("read this\nhttp://news.example/today");
				Tap(Resource.Id.RightButton);
				Assert.IsType<RoomActivity>(Current);
				Assert.Equal("news.example/today", RowText(0, Resource.Id.LinkTitle));
				Assert.Equal("news.example", RowText(0, Resource.Id.LinkHost));
				Assert.Equal(ViewStates.Gone, Row(0).FindViewById<View>(Resource.Id.ContentPicture).Visibility);
			}
		}

		[Fact]
		public void TheWriterEditsTheirPost()
		{
			using (var server = Droid.Server())
			{
				Launch();
				EnterOperators();
				WritePost("frist post");

				Item(0);
				Assert.IsType<ShowActivity>(Current);
				// The post's writer sees the right button, which opens the editor filled with the
				// current text.
				Assert.Equal(ViewStates.Visible, View<Button>(Resource.Id.RightButton).Visibility);
				Tap(Resource.Id.RightButton);
				Assert.IsType<EditActivity>(Current);
				Assert.Equal("frist post", View<EditText>(Resource.Id.input).Text);
				// A Naver link with an empty query is refused with error_naverblog; the editor
				// stays open and the server keeps the old text.
				Type("first post\n" + OtakuConstant.NaverUrlHead + "where=blog&query=");
				Tap(Resource.Id.RightButton);
				Assert.Equal(PCLLocal.GetString("error_naverblog"), Answer(0));
				Assert.IsType<EditActivity>(Current);
				Assert.Equal("frist post", server.Contents.Single().MessageText);

				// a second picture that can't be read leaves no stale preview
				Tap(Resource.Id.GalleryButton);
				Pick(Picture("pic.jpg"));
				Assert.Equal(ViewStates.Visible, View<ImageView>(Resource.Id.UploadPicture).Visibility);
				Tap(Resource.Id.GalleryButton);
				Pick(NotAPicture());
				Assert.Equal(ViewStates.Gone, View<ImageView>(Resource.Id.UploadPicture).Visibility);
				// Saving returns to the post, and both the row and the server carry the new text.
				Type("first post");
				Tap(Resource.Id.RightButton);
				Assert.IsType<ShowActivity>(Current);
				Assert.Equal("first post", RowText(0, Resource.Id.ContentText));
				Assert.Equal("first post", server.Contents.Single().MessageText);
			}
		}

		[Fact]
		public void RepliesWithTextPictureMentionAndMoreReplies()
		{
			using (var server = Droid.Server())
			{
				var other = Droid.SignIn();
				other.EnterRoom(2198, "운영자");
				// Wait returns the new post's board number, which the 16 replies use.
				var boardNo = Droid.Wait(other.MakeContent("talk here", new List<string>()));
				for (int i = 1; i <= 16; i++)
					Assert.True(Droid.Wait(other.MakeReply(boardNo, other.GetSavedUserNo(), new List<int>(), "reply " + i, null)));

				Launch();
				EnterOperators();
				Item(0);
				Assert.IsType<ShowActivity>(Current);
				// 17 rows fit the post, a "more" row and 15 replies; after tapping "more" the
				// count stays 17, with reply 1 now at row 1.
				Assert.Equal(17, Rows);
				Assert.Equal(ViewStates.Visible, Row(1).FindViewById<View>(Resource.Id.ReplyMoreCell).Visibility);
				TapInRow(1, Resource.Id.ReplyMoreCell);
				Assert.Equal(17, Rows);
				Assert.Equal(ViewStates.Visible, Row(1).FindViewById<View>(Resource.Id.ReplyCell).Visibility);
				Assert.Equal("reply 1", RowText(1, Resource.Id.ContentText));

				// Tapping a reply fills the input with a mention of its writer, and Append types
				// after it.
				Item(2);
				Assert.Equal("@" + other.GetSavedUserNo() + " ", View<EditText>(Resource.Id.input).Text);
				View<EditText>(Resource.Id.input).Append("thanks");
				Tap(Resource.Id.upload);
				// The sent reply is last, its text passed through ParseMention, and the mentioned
				// writer gets a Reply history.
				Assert.Equal(OtakuLocalStrings.ParseMention("@" + other.GetSavedUserNo() + " thanks"), RowText(Rows - 1, Resource.Id.ContentText));
				Assert.Contains(server.Histories, h => h.UserNo == other.GetSavedUserNo() && h.How == HistoryHow.Reply);

				Tap(Resource.Id.GalleryButton);
				Pick(Picture("pic.png"));
				Assert.Equal(ViewStates.Visible, View<ImageView>(Resource.Id.UploadPicture).Visibility);
				// Tapping the preview picks again; an unreadable file hides the preview instead of
				// keeping the old one.
				Tap(Resource.Id.UploadPicture);
				Pick(NotAPicture());
				Assert.Equal(ViewStates.Gone, View<ImageView>(Resource.Id.UploadPicture).Visibility);
				Tap(Resource.Id.GalleryButton);
				Pick(Picture("pic.png"));
				Type("a picture");
				Tap(Resource.Id.upload);
				// A picture reply shows its picture, the server stores a file name for it, and the
				// preview is cleared after sending.
				Assert.Equal("a picture", RowText(Rows - 1, Resource.Id.ContentText));
				Assert.Equal(ViewStates.Visible, Row(Rows - 1).FindViewById<View>(Resource.Id.ContentPicture).Visibility);
				Assert.NotNull(server.Replies.Last().FileName1);
				Assert.Equal(ViewStates.Gone, View<ImageView>(Resource.Id.UploadPicture).Visibility);
			}
		}
	}
}
