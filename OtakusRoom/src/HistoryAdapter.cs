/*
 * Adapts a list of OtakuHistory entries to list rows, reusing HistoryCell views and binding each
 * one to its entry through the controller. Refresh replaces the whole list and Append adds a page
 * at the end; both then notify the list view.
 */
using System.Collections.Generic;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Views;



namespace OtakusRoom
{
	public class HistoryAdapter : BaseAdapter<OtakuHistory>
	{
		int layoutResource;
		List<OtakuHistory> items = new List<OtakuHistory>();
		OtakuController controller;

		public HistoryAdapter(OtakuController controller, int resId)
		{
			this.controller = controller;
			layoutResource = resId;
		}

		public override int Count
		{
			get
			{
				return items.Count;
			}
		}

		public override OtakuHistory this[int index]
		{
			get
			{
				return items[index];
			}
		}

		public override long GetItemId(int position)
		{
			// The row id is the entry's What value, so two entries with the same What share an id.
			return items[position].What;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var cell = convertView as HistoryCell ?? new HistoryCell(parent, layoutResource);
			cell.BindContent(controller, items[position]);
			return cell;
		}

		public void Refresh(List<OtakuHistory> list)
		{
			// Keeps the caller's list object itself, so later Append calls add to that same list.
			items = list;
			NotifyDataSetChanged();
		}

		public void Append(List<OtakuHistory> list)
		{
			items.AddRange(list);
			NotifyDataSetChanged();
		}
	}
}
