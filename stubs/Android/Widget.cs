// Stand-in for the Android host: Android.Widget (text, images, layouts, lists and adapters, toasts).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text.Util;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
	public class TextView : View
	{
		string text = "";
		public TextView(Context context) : base(context) { }
		public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Text = AppRes.Text(Attr(attrs, "text"));
			Hint = AppRes.Text(Attr(attrs, "hint"));
			if (int.TryParse(Attr(attrs, "maxLines"), out var n)) MaxLines = n;
			// Only bold in textStyle is applied, so italic is ignored here, while Android draws it
			// slanted.
			if (Attr(attrs, "textStyle")?.Contains("bold") == true) Typeface = Typeface.Create(null, TypefaceStyle.Bold);
			// Only web and all set WebUrls, so email, phone and map links, which Android also
			// detects, are left off.
			if (Attr(attrs, "autoLink") is string link && (link.Contains("web") || link.Contains("all"))) AutoLinkMask = MatchOptions.WebUrls;
		}
		public TextView(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs) { }

		public string Text { get => text; set => text = value ?? ""; }
		public string Hint { get; set; }
		public void Append(string text) => Text += text;
		public int MaxLines { get; private set; } = int.MaxValue;
		public void SetMaxLines(int maxLines) => MaxLines = maxLines;
		public MatchOptions AutoLinkMask { get; set; }
		public Typeface Typeface { get; private set; }
		public void SetTypeface(Typeface tf, [GeneratedEnum] TypefaceStyle style) => Typeface = Typeface.Create(tf, style);
		/// <summary>Host: the text is drawn bold.</summary>
		public bool IsBold => Typeface != null && Typeface.Style.HasFlag(TypefaceStyle.Bold);
		public int CurrentTextColor { get; private set; } = Color.Black.ToArgb();
		public void SetTextColor(Color color) => CurrentTextColor = color.ToArgb();

		public event EventHandler<EditorActionEventArgs> EditorAction;
		/// <summary>The keyboard's action key (host: "enter" on a search field).</summary>
		public void OnEditorAction([GeneratedEnum] ImeAction actionCode) =>
			EditorAction?.Invoke(this, new EditorActionEventArgs(true, actionCode, null));

		public class EditorActionEventArgs : EventArgs
		{
			public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
			public bool Handled { get; set; }
			public ImeAction ActionId { get; }
			public KeyEvent Event { get; }
		}
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context) { }
		public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context) { }
		public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context) { }
		public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { DrawableId = AppRes.Ref(Attr(attrs, "src")); }
		public ImageView(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs) { }

		/// <summary>Host: what the view shows, a bitmap or a drawable resource id (AndroidHost.ResourceName).</summary>
		public Bitmap Bitmap { get; private set; }
		public int DrawableId { get; private set; }
		public void SetImageBitmap(Bitmap bm) { Bitmap = bm; DrawableId = 0; }
		public void SetImageResource(int resId) { DrawableId = resId; Bitmap = null; }
		public Drawable Drawable => Bitmap != null ? new Drawable(Bitmap.Width, Bitmap.Height) : DrawableId != 0 ? new Drawable(-1, -1) : null;
	}

	public class ImageButton : ImageView
	{
		public ImageButton(Context context) : base(context) { }
		public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context) { }
		public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context) { }
		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context) { }
		public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context) : base(context) { }
		public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public enum ToastLength { Short = 0, Long = 1 }

	public class Toast : Java.Lang.Object
	{
		string text;
		/// <summary>
		/// Context and duration are ignored, unlike Android, where the duration sets how long the
		/// toast stays.
		/// </summary>
		public static Toast MakeText(Context context, string text, [GeneratedEnum] ToastLength duration) => new() { text = text };
		public void Show() => AndroidHost.Toast(text);
	}

	public interface IListAdapter
	{
		int Count { get; }
		long GetItemId(int position);
		View GetView(int position, View convertView, ViewGroup parent);
	}

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
	{
		internal event Action Changed;
		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem(int position);
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);
		public void NotifyDataSetChanged() => Changed?.Invoke();
	}

	public abstract class BaseAdapter<T> : BaseAdapter
	{
		public abstract T this[int position] { get; }
		public override Java.Lang.Object GetItem(int position) => this[position] as Java.Lang.Object;
	}

	public abstract class AdapterView : ViewGroup
	{
		public const int InvalidPosition = -1;
		internal int First;
		protected AdapterView(Context context) : base(context) { }
		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public event EventHandler<ItemClickEventArgs> ItemClick;
		public abstract IListAdapter Adapter { get; set; }
		public int Count => Adapter?.Count ?? 0;
		public int FirstVisiblePosition => First;
		public int LastVisiblePosition => First + ChildCount - 1;

		public bool PerformItemClick(View view, int position, long id)
		{
			if (ItemClick == null) return false;
			ItemClick(this, new ItemClickEventArgs(this, view, position, id));
			return true;
		}

		/// <summary>The position of the row whose views hold `view`, else InvalidPosition.</summary>
		public int GetPositionForView(View view)
		{
			while (view != null && view.Parent != this) view = view.Parent;
			return view == null ? InvalidPosition : First + IndexOfChild(view);
		}

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}

		public class AdapterContextMenuInfo : Java.Lang.Object, IContextMenuContextMenuInfo
		{
			public AdapterContextMenuInfo(View targetView, int position, long id) { TargetView = targetView; Position = position; Id = id; }
			public View TargetView { get; }
			public int Position { get; }
			public long Id { get; }
		}
	}

	public enum ScrollState { Idle = 0, TouchScroll = 1, Fling = 2 }

	/// <summary>
	/// Shows a window of AndroidHost.ListWindow rows from First. Rows come from the adapter's GetView
	/// (the row view at the same place is offered back as convertView) on a layout pass, posted to the
	/// main loop when the adapter or data set changes; each pass reports Scroll, as a device does.
	/// </summary>
	public abstract class AbsListView : AdapterView
	{
		IListAdapter adapter;
		bool layoutPending;
		protected AbsListView(Context context) : base(context) { }
		protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public bool ScrollingCacheEnabled { get; set; }
		public event EventHandler<ScrollEventArgs> Scroll;
		public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;

		public override IListAdapter Adapter
		{
			get => adapter;
			set
			{
				if (adapter is BaseAdapter old) old.Changed -= RequestLayout;
				adapter = value;
				if (adapter is BaseAdapter b) b.Changed += RequestLayout;
				First = 0;
				RequestLayout();
			}
		}

		public void SetSelection(int position) { First = position; RequestLayout(); }

		void RequestLayout()
		{
			if (layoutPending) return;
			layoutPending = true;
			AndroidHost.Post(() => { if (layoutPending) Layout(); });
		}

		internal void Layout()
		{
			layoutPending = false;
			// The number of rows shown is AndroidHost.ListWindow, at least 1, rather than what
			// fits the view's height as on a device. First is clamped so the window stays full:
			// for example, 25 items and a window of 10 allow First at most 15, and fewer items
			// than the window force First to 0.
			int count = adapter?.Count ?? 0, window = Math.Max(1, AndroidHost.ListWindow);
			First = Math.Max(0, Math.Min(First, count - window));
			var old = Children.ToList();
			var rows = new List<View>();
			for (int i = 0; i < Math.Min(window, count - First); i++)
			{
				// The old row at the same index is offered as convertView whatever kind of row it
				// is, whereas Android's recycler offers only a scrap view of the type the adapter
				// reports for that position, so a row layout that differs by position may be
				// handed back.
				rows.Add(adapter.GetView(First + i, i < old.Count ? old[i] : null, this));
			}
			Children.Clear();
			foreach (var v in old.Where(v => !rows.Contains(v))) { v.Parent = null; v.Detach(); }
			foreach (var r in rows) { r.Parent?.Children.Remove(r); Children.Add(r); r.Parent = this; }
			Scroll?.Invoke(this, new ScrollEventArgs(this, First, rows.Count, count));
		}

		internal void EnsureLayout() { if (layoutPending) Layout(); }

		/// <summary>Host scroll: a touch scroll to the position, a layout pass, then idle.</summary>
		internal void ScrollTo(int position)
		{
			EnsureLayout();
			StateChanged(ScrollState.TouchScroll);
			First = Math.Max(0, position);
			Layout();
			StateChanged(ScrollState.Idle);
		}

		void StateChanged(ScrollState s) => ScrollStateChanged?.Invoke(this, new ScrollStateChangedEventArgs(this, s));

		public class ScrollEventArgs : EventArgs
		{
			public ScrollEventArgs(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
			{ View = view; FirstVisibleItem = firstVisibleItem; VisibleItemCount = visibleItemCount; TotalItemCount = totalItemCount; }
			public AbsListView View { get; }
			public int FirstVisibleItem { get; }
			public int VisibleItemCount { get; }
			public int TotalItemCount { get; }
		}

		public class ScrollStateChangedEventArgs : EventArgs
		{
			public ScrollStateChangedEventArgs(AbsListView view, ScrollState scrollState) { View = view; ScrollState = scrollState; }
			public AbsListView View { get; }
			public ScrollState ScrollState { get; }
		}
	}

	public class ListView : AbsListView
	{
		public ListView(Context context) : base(context) { }
		public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { }
	}
}
