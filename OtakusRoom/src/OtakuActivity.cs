/*
 * Shared base for the app's screens. OnCreate makes the OtakuController. SetContentView finds the
 * common views by id and, when the layout has a ListView, takes the subclass's adapter, wires item
 * clicks and hooks pull-to-refresh and load-more on a LazyListView. The first OnResume after that
 * runs one refresh, and subclasses fill in RefreshAsync and LoadMoreAsync. The exported cell
 * buttons and the post menu find their post through ContentAtIndex, which subclasses can override.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Java.Interop;
using Melvibex.PCLController;

namespace OtakusRoom
{
	// Base of every screen: the controller, the navigation bar, the input, and the pull-to-refresh list
	// with load-more, plus the cell buttons and the post menu that the layouts name.
	public class OtakuActivity : PCLControllerAndroid
	{
		protected OtakuController otakuController;
		protected NavigationBar navigationBar;
		protected EditText input;
		protected ListView listView;
		protected LazyListView lazyListView;
		/// <summary>
		/// The single adapter made by CreateAdapter; each typed property below casts it and is null
		/// when the adapter is of another type.
		/// </summary>
		BaseAdapter adapter;
		/// <summary>
		/// LoadMore returns at once when TryEnter fails, so only one load-more runs at a time.
		/// </summary>
		BitLocker loadLocker = new BitLocker();
		/// <summary>
		/// Set on the first OnResume that has an adapter, so the automatic refresh runs once per
		/// activity.
		/// </summary>
		bool loaded;

		protected ContentAdapter contentAdapter { get { return adapter as ContentAdapter; } }
		protected SearchRoomAdapter searchRoomAdapter { get { return adapter as SearchRoomAdapter; } }
		protected HistoryAdapter historyAdapter { get { return adapter as HistoryAdapter; } }
		protected ContentReplyAdapter contentReplyAdapter { get { return adapter as ContentReplyAdapter; } }

		/// <summary>
		/// Read from the controller on every access rather than cached.
		/// </summary>
		protected int userNo { get { return otakuController.GetSavedUserNo(); } }
		protected string userName { get { return OtakuLocalStrings.LocalizedUserName(userNo); } }
		protected string nickName { get { return otakuController.GetSavedNickName(); } }

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			// Made before any subclass OnCreate code runs, so subclasses can use it right after
			// calling base.
			otakuController = new OtakuController(this);
		}

		protected virtual BaseAdapter CreateAdapter()
		{
			return null;
		}

		public override void SetContentView(int layoutResID)
		{
			base.SetContentView(layoutResID);
			navigationBar = FindViewById<NavigationBar>(Resource.Id.NavigationBar);
			input = FindViewById<EditText>(Resource.Id.input);
			listView = FindViewById<ListView>(Resource.Id.ListView);
			lazyListView = listView as LazyListView;
			// Layouts without a ListView get no adapter, so every adapter property is null on
			// those screens.
			if (listView == null)
				return;
			// CreateAdapter runs here, so subclass fields it relies on must be set before
			// SetContentView is called.
			adapter = CreateAdapter();
			listView.Adapter = adapter;
			// Only post lists get the long-press post menu.
			if (adapter is ContentAdapter)
				RegisterForContextMenu(listView);
			listView.ItemClick += (sender, e) => OnItemClick(e.Position);
			if (lazyListView != null)
			{
				lazyListView.RefreshActivated += (sender, e) => OnPullToRefresh(true);
				lazyListView.LoadMoreActivated += (sender, e) => LoadMore();
			}
		}

		protected override void OnResume()
		{
			base.OnResume();
			if (lazyListView != null)
				lazyListView.OnResume();
			if (!loaded && adapter != null)
			{
				loaded = true;
				OnPullToRefresh(false);
			}
		}

		protected override void OnPause()
		{
			base.OnPause();
			if (lazyListView != null)
				lazyListView.OnPause();
		}

		#region list

		protected virtual Task RefreshAsync()
		{
			return Task.FromResult(0);
		}

		protected virtual Task LoadMoreAsync()
		{
			return Task.FromResult(0);
		}

		/// <summary>
		/// Awaits the subclass refresh, ends the pull animation, then runs OnRefreshCompleted.
		/// Because it is async void, callers never wait for it.
		/// </summary>
		protected async void OnPullToRefresh(bool pulled)
		{
			await RefreshAsync();
			if (lazyListView != null)
				lazyListView.OnRefreshCompleted();
			OnRefreshCompleted();
		}

		protected virtual void OnRefreshCompleted()
		{
			// Asks the lazy list to try lazy loading after 100 ms.
			if (lazyListView != null)
				lazyListView.TryLazyLoadingAfterDelay(100);
		}

		async void LoadMore()
		{
			// Skipped for an empty list, because subclasses page from the last row, and while
			// another load-more holds the lock.
			if (adapter == null || adapter.Count == 0 || !loadLocker.TryEnter())
				return;
			using (loadLocker)
			{
				await LoadMoreAsync();
			}
			if (lazyListView != null)
				lazyListView.TryLazyLoadingAfterDelay(100);
		}

		protected void ScrollToTop()
		{
			listView.SetSelection(0);
		}

		protected void ScrollToBottom()
		{
			listView.SetSelection(adapter.Count - 1);
		}

		protected virtual void OnItemClick(int position)
		{
			// Rows whose BoardNo is 0 or less are not opened.
			if (contentAdapter != null && contentAdapter[position].BoardNo > 0)
				ShowContent(contentAdapter[position].BoardNo);
		}

		protected virtual OtakuContent ContentAtIndex(int index)
		{
			return contentAdapter[index];
		}

		OtakuContent ContentOfView(View view)
		{
			int position = listView.GetPositionForView(view);
			// A view outside the list gives null, so every button handler checks for null.
			return position == AdapterView.InvalidPosition ? null : ContentAtIndex(position);
		}

		#endregion

		#region navigation

		protected void ShowContent(long boardNo, bool scrollToBottom = false)
		{
			// The board number and the scroll choice are passed through controller Save rather
			// than through the intent.
			otakuController.Save("BoardNo", boardNo);
			otakuController.Save("OtakuKeyNamesScrollToBottom", scrollToBottom);
			StartActivity(new Intent(this, typeof(ShowActivity)));
		}

		protected void ShowContentFromAlarm(long boardNo, long historyNo)
		{
			otakuController.Save("BoardNo", boardNo);
			otakuController.Save("OtakuKeyNamesScrollToBottom", false);
			var intent = new Intent(this, typeof(ShowActivity));
			// Only the history number goes as an extra; the board number is saved, as in
			// ShowContent.
			intent.PutExtra("HistoryNo", historyNo);
			StartActivity(intent);
		}

		protected void EnterRoom(int roomNo, string roomName)
		{
			otakuController.EnterRoom(roomNo, roomName);
			StartActivity(new Intent(this, typeof(RoomActivity)));
		}

		#endregion

		#region strings, dialogs, keyboard

		protected string GetLocalString(string key)
		{
			return OtakuLocalStrings.GetString(key);
		}

		// the view whose id is named as the key shows that key's text
		protected void BindText(string key)
		{
			// Reflection maps the key to the Resource.Id field of the same name; when no such
			// field or view exists, nothing changes. For example, BindText("search_room_hint")
			// fills the view with that id.
			var field = typeof(Resource.Id).GetField(key);
			var view = field == null ? null : FindViewById<TextView>((int)field.GetValue(null));
			if (view != null)
				view.Text = GetLocalString(key);
		}

		protected Task<DialogResult> ShowLocalizedMessageBox(string key, DialogButtons buttons = DialogButtons.Ok)
		{
			return otakuController.ShowLocalizedMessageBox(key, buttons);
		}

		public override void ShowKeyboard()
		{
			if (input != null)
				ShowKeyboard(input);
		}

		public override void HideKeyboard()
		{
			if (input != null)
				HideKeyboard(input);
		}

		#endregion

		#region picture

		protected void OpenImagePicker()
		{
			var intent = new Intent(Intent.ActionGetContent);
			intent.SetType("image/*");
			// The picked picture comes back through OnActivityResult under
			// OtakuRequestCode.ImagePicker, where a subclass passes the data to ImageFromPicker.
			StartActivityForResult(intent, OtakuRequestCode.ImagePicker);
		}

		// the picked picture, turned and resized for upload; null when it can't be read
		protected string ImageFromPicker(Intent data)
		{
			if (data == null || data.Data == null)
				return null;
			try
			{
				using (var stream = ContentResolver.OpenInputStream(data.Data))
				{
					// The stream is disposed after RotateAndResize returns. Any error is logged in
					// full and gives null.
					return OtakuAndroidHelper.RotateAndResize(stream);
				}
			}
			catch (Exception e)
			{
				PCLLogger.WriteLog(e.ToString());
				return null;
			}
		}

		#endregion

		#region cell buttons

		[Export]
		public virtual void ReplyButtonClicked(View view)
		{
			var content = ContentOfView(view);
			if (content != null)
				ShowContent(content.BoardNo, true);
		}

		[Export]
		public virtual void RoomButtonClicked(View view)
		{
			var content = ContentOfView(view);
			// Posts outside a room, with RoomNo 0 or less, do nothing.
			if (content != null && content.RoomNo > 0)
				EnterRoom(content.RoomNo, content.RoomName);
		}

		[Export]
		public void LikeButtonClicked(View view)
		{
			var content = ContentOfView(view);
			// A post already liked is ignored before any request is sent.
			if (content == null || OtakuController.CheckThisLike(content.BoardNo))
				return;
			SafeButtonHandler(async () =>
			{
				if (await otakuController.MakeLike(content.BoardNo, content.WriterNo, content.MessageText ?? string.Empty))
				{
					// The count is raised locally only after the server call succeeds, and the
					// list is redrawn rather than reloaded.
					content.LikeCount++;
					adapter.NotifyDataSetChanged();
				}
			});
		}

		[Export]
		public void ShareButtonClicked(View view)
		{
			var content = ContentOfView(view);
			if (content == null)
				return;
			var intent = new Intent(Intent.ActionSend);
			intent.SetType("text/plain");
			intent.PutExtra(Intent.ExtraText, OtakuAddress.ShareURL + content.BoardNo);
			StartActivity(intent);
		}

		[Export]
		public void FollowButtonClicked(View view)
		{
			var content = ContentOfView(view);
			if (content == null || content.RoomNo <= 0)
				return;
			// A followed room is unfollowed. Otherwise the room is followed unless the limit is
			// reached, in which case the follow_limit message is shown without being awaited.
			if (OtakuController.CheckThisFollow(content.RoomNo))
				OtakuController.UnFollow(content.RoomNo);
			else if (OtakuController.CanFollowMore())
				OtakuController.Follow(content.RoomNo);
			else
				ShowLocalizedMessageBox("follow_limit");
			// Redraws in all three cases so that follow buttons show the new state.
			adapter.NotifyDataSetChanged();
		}

		#endregion

		#region post menu

		public override void OnCreateContextMenu(IContextMenu menu, View view, IContextMenuContextMenuInfo menuInfo)
		{
			base.OnCreateContextMenu(menu, view, menuInfo);
			var info = menuInfo as AdapterView.AdapterContextMenuInfo;
			var content = info == null ? null : ContentAtIndex(info.Position);
			// Rows with BoardNo 0 get no menu.
			if (content == null || content.BoardNo == 0)
				return;
			// Item id 0 is the mute toggle, offered for every post. Id 3 is delete, offered only
			// for the user's own posts, and ids 1 and 2 report the post or its writer on anyone
			// else's posts. OnContextItemSelected dispatches on these same ids.
			menu.Add(0, 0, 0, otakuController.ToggleMuteBoardText(content.BoardNo));
			if (content.WriterNo == userNo)
			{
				menu.Add(0, 3, 3, GetLocalString("delete_post"));
			}
			else
			{
				menu.Add(0, 1, 1, GetLocalString("report_post"));
				menu.Add(0, 2, 2, GetLocalString("report_user"));
			}
		}

		public override bool OnContextItemSelected(IMenuItem item)
		{
			var info = item.MenuInfo as AdapterView.AdapterContextMenuInfo;
			var content = info == null ? null : ContentAtIndex(info.Position);
			// Rows without a post fall through to the base handler. Any item chosen on a post is
			// reported as handled, even one with an unknown id.
			if (content == null)
				return base.OnContextItemSelected(item);
			if (item.ItemId == 0)
				ToggleMuteBoard(content);
			else if (item.ItemId == 1)
				ReportPosting(content);
			else if (item.ItemId == 2)
				ReportUser(content);
			else if (item.ItemId == 3)
				DeletePosting(content);
			return true;
		}

		async void ToggleMuteBoard(OtakuContent item)
		{
			await otakuController.ToggleMuteBoard(item.BoardNo);
		}

		protected async virtual void DeletePosting(OtakuContent item)
		{
			// The list is refreshed only when the delete succeeded; the report handlers below
			// refresh either way.
			if (await otakuController.DeletePosting(item))
				OnPullToRefresh(false);
		}

		protected async virtual void ReportPosting(OtakuContent item)
		{
			await otakuController.ReportPosting(item);
			OnPullToRefresh(false);
		}

		protected async virtual void ReportUser(OtakuContent item)
		{
			await otakuController.ReportUser(item);
			OnPullToRefresh(false);
		}

		#endregion
	}
}
