/*
 * List adapters behind the screens' ListViews. ContentAdapter shows posts, SearchRoomAdapter shows
 * room search results, and ContentReplyAdapter puts one post above its replies. Each rebinds a
 * recycled cell when the convert view is of the right type, and otherwise makes a new cell. Each
 * calls NotifyDataSetChanged after every change to its list.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;

namespace OtakusRoom
{
	public class ContentAdapter : BaseAdapter<OtakuContent>
	{
		/// <summary>
		/// Passed to each new ContentCell, so the one adapter class serves several cell designs.
		/// </summary>
		int layoutResource;
		List<OtakuContent> items = new List<OtakuContent>();

		public ContentAdapter(int layoutResource)
		{
			this.layoutResource = layoutResource;
		}

		public override int Count
		{
			get { return items.Count; }
		}

		public override OtakuContent this[int index]
		{
			get { return items[index]; }
		}

		public override long GetItemId(int position)
		{
			// Row ids are board numbers, so they are only as unique as the posts in the list.
			return items[position].BoardNo;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var cell = convertView as ContentCell ?? new ContentCell(parent, layoutResource);
			cell.BindContent(items[position]);
			return cell;
		}

		public void Refresh(List<OtakuContent> list)
		{
			// Keeps the caller's list itself rather than a copy, so later Append calls add to that
			// same list.
			items = list;
			NotifyDataSetChanged();
		}

		public void Append(List<OtakuContent> list)
		{
			items.AddRange(list);
			NotifyDataSetChanged();
		}
	}

	// found rooms; a row with RoomNo 0 offers to make the room that was searched for
	public class SearchRoomAdapter : BaseAdapter<SearchRoomResponse>
	{
		List<SearchRoomResponse> items = new List<SearchRoomResponse>();

		public override int Count
		{
			get { return items.Count; }
		}

		public override SearchRoomResponse this[int index]
		{
			get { return items[index]; }
		}

		public override long GetItemId(int position)
		{
			return items[position].RoomNo;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var cell = convertView as SearchRoomCell ?? new SearchRoomCell(parent);
			cell.BindContent(items[position]);
			return cell;
		}

		public void Refresh(string query, List<SearchRoomResponse> list)
		{
			// Copying the list keeps the inserted row out of the caller's list.
			items = new List<SearchRoomResponse>(list);
			// Example: the query "ABC" with results named "ABCD" and "XABC" gets a RoomNo 0 row
			// named "ABC" at the top. If any result is named exactly "ABC", no row is added.
			if (!string.IsNullOrEmpty(query) && !items.Exists(room => room.RoomName == query))
				items.Insert(0, new SearchRoomResponse() { RoomNo = 0, RoomName = query });
			NotifyDataSetChanged();
		}

		public void Clear()
		{
			items.Clear();
			NotifyDataSetChanged();
		}
	}

	// the post at row 0, then the rows of ReplyAdapter
	public class ContentReplyAdapter : ReplyAdapter
	{
		public OtakuContent Content { get; private set; }

		public override int Count
		{
			// With no Content the list is empty even when replies exist; otherwise there is one
			// extra row for the post.
			get { return Content == null ? 0 : base.Count + 1; }
		}

		public OtakuReply ReplyAtIndex(int position)
		{
			return this[position];
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			if (position == 0)
			{
				var cell = convertView as ContentCell ?? new ContentCell(parent, Resource.Layout.ShowContentCell);
				cell.BindContent(Content);
				return cell;
			}
			// Reply rows are shifted down by one, so row 1 here is the base adapter's row 0.
			return base.GetView(position - 1, convertView, parent);
		}

		public void Refresh(OtakuContent content, List<OtakuReply> replies)
		{
			Content = content;
			// Null replies become an empty list before they reach the base Refresh.
			Refresh(replies ?? new List<OtakuReply>());
		}

		// replies older than the oldest one shown
		public long GetPageNo()
		{
			var first = GetFirstItem();
			// With no replies the result is long.MaxValue, the same starting point RoomActivity
			// uses for a full refresh.
			return first == null ? long.MaxValue : first.ReplyNo;
		}
	}
}
