/*
 * A list adapter for replies that stores them oldest first by reversing each page it receives.
 * When the last page was full, it shows an extra "load more" row at position 0, which GetView
 * draws by binding null to a ReplyCell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace OtakusRoom
{

	public class ReplyAdapter : BaseAdapter<OtakuReply>
	{
		bool hasMoreButton = false;
		List<OtakuReply> items = new List<OtakuReply> ();

		public ReplyAdapter () : base()
		{
		}

		/// <summary>
		/// Scans from the newest reply backwards and collects up to 10 distinct writer numbers,
		/// leaving out self and writer. For example, writers [3,5,3,7] with self 7 give [3,5].
		/// </summary>
		public List<int> GetRecentGroup (int self, int writer)
		{
			List<int> writers = new List<int> ();
			int writerNo;
			for (int i = items.Count - 1; i >= 0; i--) {
				writerNo = items [i].WriterNo;
				if (writerNo != self && writerNo != writer && !writers.Contains (writerNo)) {
					writers.Add (writerNo);
					if (writers.Count >= 10)
						break;
				}
			}
			return writers;
		}

		public override int Count {
			get {
				if (hasMoreButton)
					return items.Count + 1;
				else
					return items.Count;
			}
		}

		public override OtakuReply this [int index] {
			get {
				index -= 1;
				if (hasMoreButton)
					index -= 1;
				if (index >= 0)
					return items [index];
				else
					return null;
			}
		}
		public override long GetItemId (int position)
		{
			return 0;
		}

		/// <summary>
		/// The caller's list is reversed in place and kept, not copied. A page of 15 or more
		/// suggests that older replies may exist, so the "more" row is shown.
		/// </summary>
		public void Refresh (List<OtakuReply> list)
		{
			hasMoreButton = false;
			list.Reverse ();
			items = list;
			if (list.Count >= 15)
				hasMoreButton = true;
			NotifyDataSetChanged ();
		}

		/// <summary>
		/// Older replies go in front of the current items. A page shorter than 15 hides the "more"
		/// row, and nothing here ever shows it again.
		/// </summary>
		public void Append (List<OtakuReply> list)
		{
			list.Reverse ();
			items.InsertRange (0, list);
			if (list.Count < 15)
				hasMoreButton = false;
			NotifyDataSetChanged ();
		}

		#region implemented abstract members of BaseAdapter

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			// convertView is reused only when it is a ReplyCell. Otherwise a new cell is inflated.
			var cell = convertView as ReplyCell ?? new ReplyCell (parent);
			if (hasMoreButton) {
				if (position == 0) {
					cell.BindContent (null);
					return cell;
				}
				position--;
			}
			cell.BindContent (items [position]);
			return cell;
		}

		public OtakuReply GetFirstItem ()
		{
			if (items.Count > 0)
				return items [0];
			return null;
		}

		#endregion


	}
}
