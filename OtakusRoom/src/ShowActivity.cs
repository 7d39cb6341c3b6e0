/*
 * Shows one posting with its replies, lets the user write a reply with an optional picture, and
 * offers report, delete, copy and translate actions on replies and on the posting. RefreshAsync
 * loads the posting for the board number kept in the controller's store and fills
 * contentReplyAdapter. The same refresh sets the deleted flag and decides whether the edit button
 * shows, and the reply and upload handlers read that flag. UploadButtonClicked sends a reply; on
 * success it clears the text and picture, sets scrollToBottom and asks for a refresh, and
 * OnRefreshCompleted then consumes that flag. A picked picture lives in fileToUpload with a
 * decoded preview in uploadBitmap; OnActivityResult sets both, and a successful upload or
 * OnDestroy recycles the preview.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.IO;
using System.Diagnostics;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Media;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Locations;
using Android.Provider;
using Android.Gms.Gcm;
using Android.Gms.Common;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Java.Interop;


namespace OtakusRoom
{
  [Activity(LaunchMode = Android.Content.PM.LaunchMode.SingleTop, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize)]
  public partial class ShowActivity : OtakuActivity 
  {
    /// <summary>
    /// Taken from the launch intent's "HistoryNo" extra only on a fresh start, sent with the first
    /// RefreshAsync and then reset to 0, so later refreshes never pass it again.
    /// </summary>
    long historyNo;
    /// <summary>
    /// Preview decoded from fileToUpload; the two are set and cleared together, and the bitmap is
    /// recycled before it is replaced or dropped.
    /// </summary>
    Bitmap uploadBitmap;
    string fileToUpload;
    ImageView uploadPicture;
    ImageButton galleryButton;

    /// <summary>
    /// Read from the controller's store on every access, not cached; 0 when nothing was saved under
    /// "BoardNo".
    /// </summary>
    long boardNo { get { return otakuController.Load<long>("BoardNo", 0); } }
    /// <summary>
    /// Needs contentReplyAdapter.Content, which is only filled once a refresh has succeeded.
    /// </summary>
    int writerNo { get { return contentReplyAdapter.Content.WriterNo; } }
    /// <summary>
    /// One-shot flag: set here from the store or after a successful upload, and cleared by the next
    /// OnRefreshCompleted, which then scrolls once.
    /// </summary>
    bool scrollToBottom = false;
    /// <summary>
    /// Deleted state from the last successful refresh; while true, the reply and upload buttons do
    /// nothing.
    /// </summary>
    bool deleted;

    /// <summary>
    /// The screen holds a single posting, so the index is ignored and the adapter's content is
    /// always returned.
    /// </summary>
    protected override OtakuContent ContentAtIndex(int index)
    {
      return contentReplyAdapter.Content;
    }

    protected override BaseAdapter CreateAdapter()
    {
      return new ContentReplyAdapter();
    }

    protected override void OnCreate(Bundle bundle)
    {
      base.OnCreate(bundle);

      SetContentView(Resource.Layout.Show);

      navigationBar.Text = string.Empty;
      navigationBar.RightButton.Text = GetLocalString("edit");
      navigationBar.RightButton.Click += EditButtonClicked;
      // Stays hidden until RefreshAsync finds that the signed-in user wrote a posting that is not
      // deleted.
      navigationBar.RightButton.Visibility = ViewStates.Gone;

      uploadPicture = FindViewById<ImageView>(Resource.Id.UploadPicture);
      galleryButton = FindViewById<ImageButton>(Resource.Id.GalleryButton);
      galleryButton.Click += (sender, e) => OpenImagePicker();

      scrollToBottom = otakuController.Load<bool>("OtakuKeyNamesScrollToBottom", false);

      // A recreated activity skips this and keeps historyNo at 0.
      if (bundle == null)
      {
        historyNo = Intent.GetLongExtra("HistoryNo", 0);
      }
      RegisterForContextMenu(listView);

      BindText("upload");
      input.Hint = GetLocalString("write_reply_hint");
    }

    #region etc

    [Export]
    public void ReportReplyButtonClicked(View view)
    {
      SafeButtonHandler(() =>
      {
        // Maps the tapped button back to its list row; a view no longer inside the list gives
        // InvalidPosition and the tap is ignored.
        var index = listView.GetPositionForView(view);
        if (index == AdapterView.InvalidPosition)
        {
          return;
        }

        var reply = contentReplyAdapter.ReplyAtIndex(index);
        ShowReplyReport(reply);
      });
    }

    protected async override void DeletePosting(OtakuContent item)
    {
      // Refreshes only when the controller reports that the delete succeeded.
      if (await otakuController.DeletePosting(item))
      {
        OnPullToRefresh(false);
      }
    }

    protected async override void ReportPosting(OtakuContent item)
    {
      await otakuController.ReportPosting(item);
    }

    protected async override void ReportUser(OtakuContent item)
    {
      await otakuController.ReportUser(item);
    }

    async void ReportReply(OtakuReply reply)
    {
      // Unlike the delete paths, the reply report methods refresh whatever the report returned.
      await otakuController.ReportReply(reply);
      OnPullToRefresh(false);
    }

    async void ReportReplyUser(OtakuReply reply)
    {
      await otakuController.ReportReplyUser(reply);
      OnPullToRefresh(false);
    }

    async void DeleteReply(OtakuReply reply)
    {
      if (await otakuController.DeleteReply(reply))
      {
        OnPullToRefresh(false);
      }
    }

    #endregion

    /// <summary>
    /// Builds one of three item lists. Another writer's reply on the user's own posting gets six
    /// items, including delete. Another writer's reply on someone else's posting gets five, and the
    /// user's own reply gets four. Handlers match by position, so the same index means different
    /// actions per list: index 2 deletes in the first list but copies in the second. The last item,
    /// cancel, has no branch and just closes the dialog.
    /// </summary>
    void ShowReplyReport(OtakuReply reply)
    {
      AlertDialog.Builder alert = new AlertDialog.Builder(this);
      if (reply.WriterNo != userNo)
      {
        if (contentReplyAdapter.Content.WriterNo == userNo)
        {
          string[] items = { OtakuLocalStrings.GetString("report_reply_android"), OtakuLocalStrings.GetString("report_reply_user_android"), OtakuLocalStrings.GetString("delete_reply"), OtakuLocalStrings.GetString("copy_reply"), OtakuLocalStrings.GetString("translate"), OtakuLocalStrings.GetString("cancel") };
          alert.SetItems(items, (sender, e) =>
          {
            if (e.Which == 0)
            {
              ReportReply(reply);
            }
            else if (e.Which == 1)
            {
              ReportReplyUser(reply);
            }
            else if (e.Which == 2)
            {
              DeleteReply(reply);
            }
            else if (e.Which == 3)
            {
              OtakuAndroidHelper.CopyToClipboard(reply.MessageText);
            }
            else if (e.Which == 4)
            {
              TranslateReply(reply);
            }
          });
        }
        else
        {
          string[] items = { OtakuLocalStrings.GetString("report_reply_android"), OtakuLocalStrings.GetString("report_reply_user_android"), OtakuLocalStrings.GetString("copy_reply"), OtakuLocalStrings.GetString("translate"), OtakuLocalStrings.GetString("cancel") };
          alert.SetItems(items, (sender, e) =>
          {
            if (e.Which == 0)
            {
              ReportReply(reply);
            }
            else if (e.Which == 1)
            {
              ReportReplyUser(reply);
            }
            else if (e.Which == 2)
            {
              OtakuAndroidHelper.CopyToClipboard(reply.MessageText);
            }
            else if (e.Which == 3)
            {
              TranslateReply(reply);
            }
          });
        }
      }
      else
      {
        string[] items = { OtakuLocalStrings.GetString("delete_reply"), OtakuLocalStrings.GetString("copy_reply"), OtakuLocalStrings.GetString("translate"), OtakuLocalStrings.GetString("cancel") };
        alert.SetItems(items, (sender, e) =>
        {
          if (e.Which == 0)
          {
            DeleteReply(reply);
          }
          else if (e.Which == 1)
          {
            OtakuAndroidHelper.CopyToClipboard(reply.MessageText);
          }
          else if (e.Which == 2)
          {
            TranslateReply(reply);
          }
        });
      }

      alert.Show();
    }

    [Export]
    public void UploadPictureClicked(View view)
    {
      OpenImagePicker();
    }

    protected override void OnRefreshCompleted()
    {
      base.OnRefreshCompleted();
      if (scrollToBottom)
      {
        scrollToBottom = false;
        ScrollToBottom();
      }
    }

    protected override void OnItemClick(int position)
    {
      // ReplyAtIndex can return null for a row that holds no reply, and the user's own replies are
      // skipped.
      var reply = contentReplyAdapter.ReplyAtIndex(position);
      if (reply != null && reply.WriterNo != userNo)
      {
        var text = input.Text;
        // Adds a mention only once per writer. With input "hi" and writer 42, the result is "hi
        // @42 "; with empty input it is "@42 ".
        if (!OtakuHelper.CheckMentionedUser(text, reply.WriterNo))
        {
          string mention = string.Format("@{0} ", reply.WriterNo);
          if (text.Length > 0 && !text.EndsWith(" "))
          {
            mention = " " + mention;
          }

          input.Append(mention);
        }
      }
    }

    void EditButtonClicked(object sender, EventArgs e)
    {
      SafeButtonHandler(() =>
      {
        // The posting is handed to EditActivity through the controller's store; a successful edit
        // comes back through OnActivityResult as EditContent and triggers a refresh.
        otakuController.Save("EditTarget", contentReplyAdapter.Content);

        var intent = new Intent(this, typeof(EditActivity));
        StartActivityForResult(intent, OtakuRequestCode.EditContent);
      });
    }

    protected override async Task RefreshAsync()
    {
      var response = await otakuController.RefreshContent(boardNo, historyNo);
      // Reset before the response is checked, so even a failed first load does not resend the
      // history number.
      historyNo = 0;
      if (response != null)
      {
        deleted = response.Deleted;

        // 이름
        navigationBar.Text = response.Content.RoomName;

        if (response.Content.WriterNo == userNo && !response.Deleted)
        {
          navigationBar.RightButton.Visibility = ViewStates.Visible;
        }
        else
        {
          navigationBar.RightButton.Visibility = ViewStates.Gone;
        }

        contentReplyAdapter.Refresh(response.Content, response.ReplyList);
      }
      else if (contentReplyAdapter.Content == null)
      {
        Finish();
      }
    }

    [Export]
    public void UploadButtonClicked(View view)
    {
      if (deleted)
      {
        return;
      }

      SafeButtonHandler(async () =>
      {
        var groupNoList = contentReplyAdapter.GetRecentGroup(userNo, writerNo);
        // The picture path is sent only if one was picked; fileToUpload is null otherwise.
        if (await otakuController.MakeReply(boardNo, writerNo, groupNoList, input.Text, fileToUpload))
        {
          // The picture and text are cleared only after success, so a failed send leaves both in
          // place to retry.
          if (fileToUpload != null)
          {
            uploadPicture.Visibility = ViewStates.Gone;
            uploadBitmap.Recycle();
            uploadBitmap = null;

            fileToUpload = null;

            galleryButton.Visibility = ViewStates.Visible;
          }
          input.Text = string.Empty;
          // Set before the refresh so its completion scrolls to the newly added reply.
          scrollToBottom = true;
          OnPullToRefresh(false);
        }
      });
    }

    public override void ReplyButtonClicked(View view)
    {
      if (deleted)
      {
        return;
      }

      SafeButtonHandler(() =>
      {
        ShowKeyboard();
        // Scrolls only when the list has more than one row.
        if (contentReplyAdapter.Count > 1)
        {
          ScrollToBottom();
          lazyListView.TryLazyLoadingAfterDelay(100);
        }
      });
    }

    [Export]
    public void ReplyMoreButtonClicked(View view)
    {
      SafeButtonHandler(async () =>
      {
        // The adapter supplies the next page number; a null list leaves the adapter unchanged.
        var pageNo = contentReplyAdapter.GetPageNo();
        var list = await otakuController.LoadReplyList(contentReplyAdapter.Content.BoardNo, pageNo);
        if (list != null)
        {
          contentReplyAdapter.Append(list);
          lazyListView.TryLazyLoadingAfterDelay(100);
        }
      });
    }

    protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
    {
      base.OnActivityResult(requestCode, resultCode, data);

      if (requestCode == OtakuRequestCode.ImagePicker && resultCode == Result.Ok)
      {
        // A null path from the picker shows the gallery button again without decoding anything.
        fileToUpload = ImageFromPicker(data);
        if (fileToUpload != null)
        {
          // The old preview is recycled before a new one is decoded, so at most one preview bitmap
          // is held.
          if (uploadBitmap != null)
          {
            uploadBitmap.Recycle();
            uploadBitmap = null;
          }

          uploadBitmap = OtakuAndroidHelper.DecodeBitmap(fileToUpload, 100, 100);
          if (uploadBitmap != null)
          {
            galleryButton.Visibility = ViewStates.Gone;
            uploadPicture.Visibility = ViewStates.Visible;
            uploadPicture.SetImageBitmap(uploadBitmap);
          }
          else
          {
            // If the file cannot be decoded, the path is dropped as well, so the upload sends no
            // picture.
            fileToUpload = null;
            uploadPicture.Visibility = ViewStates.Gone;
            galleryButton.Visibility = ViewStates.Visible;
            ShowLocalizedMessageBox("error_picture");
          }
        }
        else
        {
          uploadPicture.Visibility = ViewStates.Gone;
          galleryButton.Visibility = ViewStates.Visible;
        }
      }
      else if (requestCode == OtakuRequestCode.EditContent && resultCode == Result.Ok)
      {
        // Returning from EditActivity with Ok reloads the posting to show the edit.
        OnPullToRefresh(false);
      }
    }

    #region event handler

    [Export]
    public void UserPictureClicked(View view)
    {
      SafeButtonHandler(() =>
      {
        var content = contentReplyAdapter.Content;
        // Opens the writer's profile photo only if it is already on disk; otherwise the tap does
        // nothing.
        var path = OtakuAndroidHelper.ProfilePath(content.WriterNo);
        if (File.Exists(path))
        {
          var intent = new Intent(this, typeof(PhotoActivity));
          intent.PutExtra("PhotoFileName", path);
          StartActivity(intent);
        }
      });
    }

    [Export]
    public void ReplyUserPictureClicked(View view)
    {
      SafeButtonHandler(() =>
      {
        var index = listView.GetPositionForView(view);
        if (index == AdapterView.InvalidPosition)
        {
          return;
        }

        var reply = contentReplyAdapter.ReplyAtIndex(index);
        var path = OtakuAndroidHelper.ProfilePath(reply.WriterNo);
        if (File.Exists(path))
        {
          var intent = new Intent(this, typeof(PhotoActivity));
          intent.PutExtra("PhotoFileName", path);
          StartActivity(intent);
        }
      });
    }

    [Export]
    public void ShowReplyPhoto(View view)
    {
      SafeButtonHandler(() =>
      {
        var index = listView.GetPositionForView(view);
        if (index == AdapterView.InvalidPosition)
        {
          return;
        }

        var reply = contentReplyAdapter.ReplyAtIndex(index);
        // Opens only a reply picture already in the cache, found under its first file name.
        var path = OtakuAndroidHelper.GetCachePath(reply.FileName1);
        if (File.Exists(path))
        {
          var intent = new Intent(this, typeof(PhotoActivity));
          intent.PutExtra("PhotoFileName", path);
          StartActivity(intent);
        }
      });
    }

    [Export]
    public void ShowPhoto(View view)
    {
      SafeButtonHandler(() =>
      {
        var content = contentReplyAdapter.Content;
        // Only the posting's first picture is opened, and only if it is already cached.
        var path = OtakuAndroidHelper.GetCachePath(content.FileNameList[0]);
        if (File.Exists(path))
        {
          var intent = new Intent(this, typeof(PhotoActivity));
          intent.PutExtra("PhotoFileName", path);
          StartActivity(intent);
        }
      });
    }

    #endregion

    protected override void OnDestroy()
    {
      base.OnDestroy();
      // Frees the preview still held when the screen closes without an upload.
      if (uploadBitmap != null)
      {
        uploadBitmap.Recycle();
        uploadBitmap = null;
      }
    }
  }
}
