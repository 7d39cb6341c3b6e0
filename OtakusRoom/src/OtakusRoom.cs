/*
 * Two screens built on OtakuActivity. RoomActivity lists the posts of the controller's current
 * room and pages older posts from the last board number. After a write it refreshes to the top,
 * and it can open one post at once when started with a board number. SearchRoomActivity searches
 * rooms with an upper-cased query and shows saved history at start. It enters a found room or
 * makes a new room from the RoomNo 0 row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using System.Threading.Tasks;

namespace OtakusRoom
{
	[Activity(
		WindowSoftInputMode = SoftInput.StateAlwaysHidden,
		LaunchMode = LaunchMode.SingleTop,
		ScreenOrientation = ScreenOrientation.Portrait)]
	public class RoomActivity : OtakuActivity
	{
		// private members
		bool scrollToTop;
		/// <summary>
		/// Board number to open after the first refresh, taken from the AutoShowMark extra; 0 means
		/// none.
		/// </summary>
		long autoShowBoardNo;
		TextView emptyRoom;

		// Instance methods : constructors, lifecycle
		public RoomActivity()
			:base()
		{
		}
	
		protected override BaseAdapter CreateAdapter ()
		{
			return new ContentAdapter(Resource.Layout.RoomContentCell);
		}

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			SetContentView (Resource.Layout.Room);

			emptyRoom = FindViewById<TextView> (Resource.Id.EmptyRoom);
			emptyRoom.Text = GetLocalString ("empty_room");

			navigationBar.Text = otakuController.CurrentRoomName;
			navigationBar.RightButton.Text = GetLocalString ("write");
			navigationBar.RightButton.Click += (object sender, EventArgs e) => 
				{
					WriteButtonClicked();
				};

			if (bundle == null) {
				// Read only on a fresh start, so an activity recreated from a saved bundle does
				// not open the post again.
				autoShowBoardNo = Intent.GetLongExtra ("AutoShowMark", 0);   // redirection
			}
		}

		void WriteButtonClicked()
		{
			// With no room name there is nothing to write into, so the button does nothing.
			if (String.IsNullOrEmpty (otakuController.CurrentRoomName))
				return;

			Intent intent = new Intent (this, typeof(WriteActivity));
			StartActivityForResult (intent, OtakuRequestCode.WriteContent);
		}
			
		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult (requestCode, resultCode, data);

			if(requestCode == OtakuRequestCode.WriteContent && resultCode == Result.Ok) {  // write 
				// Set before the refresh so that RefreshAsync scrolls to the top once it is done.
				scrollToTop = true;
				OnPullToRefresh(false);
			}
		}

		protected override async Task LoadMoreAsync()
		{
			// LoadMore only calls this with a non-empty adapter, so the last row exists. Its
			// BoardNo is the point to page back from.
			OtakuContent lastContent = contentAdapter [contentAdapter.Count - 1];
			
			List<OtakuContent> contents = await otakuController.LoadContentList (otakuController.CurrentRoomNo, lastContent.BoardNo);

			// A null or empty page leaves the list as it is.
			if (contents != null && contents.Count > 0) {
				contentAdapter.Append (contents);
			}
		}

		protected override async Task RefreshAsync()

		{
			// long.MaxValue as the paging point asks for the newest posts.
			List<OtakuContent> contents = await otakuController.LoadContentList (otakuController.CurrentRoomNo, long.MaxValue);

			if (contents != null)
			{
				// The empty-room text is only ever hidden here, never made visible, so its
				// starting state comes from the layout.
				if(contents.Count > 0)
					emptyRoom.Visibility = ViewStates.Gone;

				contentAdapter.Refresh (contents);
			}

			// With a board to open, the post is opened when the room has posts; otherwise the room
			// screen closes. Either way the board number is cleared so this happens once, and a
			// pending scrollToTop waits for a later refresh.
			if (autoShowBoardNo > 0) {
				if (contents != null && contents.Count > 0) {
					ShowContent (autoShowBoardNo, false);
				} else {
					Finish ();
				}
				autoShowBoardNo = 0;
			} else if (scrollToTop) {
				scrollToTop = false;
				// Waits 100 ms after the adapter change before selecting row 0.
				await Task.Delay (100);
				ScrollToTop ();
			}
		}
	}

	[Activity(
		WindowSoftInputMode = SoftInput.AdjustResize,
		LaunchMode = LaunchMode.SingleTop,
		ScreenOrientation = ScreenOrientation.Portrait)]
	public class SearchRoomActivity : OtakuActivity
	{
		/// <summary>
		/// True once a search has returned results. ClearButtonClicked then keeps the shown rows
		/// and clears only the stored history.
		/// </summary>
		bool searched;

		public SearchRoomActivity()
			:base()
		{
		}

		protected override BaseAdapter CreateAdapter ()
		{
			return new SearchRoomAdapter();
		}

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			// Korean uses its own layout. The other layout fills a view named search_room_hint
			// through BindText and uses a different input hint.
			if (OtakuLocalStrings.CurrentLanguage == "ko") {
				SetContentView (Resource.Layout.SearchRoomKo);
				input.Hint = GetLocalString ("search_room_hint");
			} else {
				SetContentView (Resource.Layout.SearchRoom);
				BindText ("search_room_hint");
				input.Hint = GetLocalString ("search_room_input_hint");
			}

			navigationBar.Text = GetLocalString ("enter");
			navigationBar.RightButton.Text = GetLocalString ("search");
			navigationBar.RightButton.Click += (object sender, EventArgs e) => 
				{
					SearchButtonClicked();
				};
		
			//엔터키 검색
			input.EditorAction += (object sender, TextView.EditorActionEventArgs e) =>
				{
				// Only the Search IME action runs a search; other actions are marked unhandled so
				// the system handles them as usual.
				if(e.ActionId == Android.Views.InputMethods.ImeAction.Search) {
					SearchButtonClicked();
					} else
					e.Handled = false;
				};

			// The query is history[0]'s own name, so Refresh always finds a match and adds no
			// make-room row.
			List<SearchRoomResponse> history = otakuController.Load<List<SearchRoomResponse>>("RoomHistory", null);

			if(history != null && history.Count > 0) {
				searchRoomAdapter.Refresh (history[0].RoomName, history);
			}			
		}

		/// <summary>
		/// Replaces the base handler because rows here are SearchRoomResponse, not posts, so the
		/// row is looked up by position in searchRoomAdapter.
		/// </summary>
		public override void RoomButtonClicked(View view)
		{
			SafeButtonHandler(async () =>
			{
				int position = listView.GetPositionForView (view);

				if (position == AdapterView.InvalidPosition)
					return;

				SearchRoomResponse response = searchRoomAdapter [position];

				if (response.RoomNo == 0) {
					//generateRoom
					await MakeRoom (response.RoomName);
				} else {
					EnterRoom (response.RoomNo, response.RoomName);
				}
			});
		}

		async Task MakeRoom(string roomName)
		{
			int roomNo = await otakuController.MakeRoom (roomName);

			// A room number of 0 or less means no room was made, so the screen stays.
			if (roomNo > 0)
				EnterRoom (roomNo, roomName);
		}

		void SearchButtonClicked()
		{
			SafeButtonHandler(async() =>
			{
				// The query is trimmed, upper-cased and written back to the input, so " abc "
				// becomes "ABC" both in the box and in the request.
				string query = input.Text.Trim().ToUpper();
				input.Text = query;

				List<SearchRoomResponse> results = await otakuController.SearchRoom(query);

				// Null results keep both the old rows and the searched flag as they were.
				if (results != null)
				{
					searched = true;
					searchRoomAdapter.Refresh (query, results);
				}
			});
		}

		/// <summary>
		/// These two buttons enter fixed room numbers and names directly, without a search.
		/// </summary>
		[Java.Interop.Export]
		public void Room102Clicked(View view)
		{
			EnterRoom (2198, "운영자");
		}

		[Java.Interop.Export]
		public void RoomNoticeClicked(View view)
		{
			EnterRoom (6392, "공지사항");
		}	

		[Java.Interop.Export]
		public void ClearButtonClicked(View view)
		{
			otakuController.ClearRoomHistory ();

			if (!searched) {
				searchRoomAdapter.Clear ();
			}
		}
	}
}
