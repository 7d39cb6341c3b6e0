// Stand-in for the Android host: Android.Views (views, the layout inflater, menus, keys, keyboard).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
	public enum WindowFeatures { NoTitle = 1 }
	[Flags]
	public enum SoftInput { StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, AdjustResize = 16, AdjustPan = 32 }
	public enum Keycode { Back = 4, Menu = 82 }
	public enum KeyEventActions { Down = 0, Up = 1 }

	public class KeyEvent : Java.Lang.Object
	{
		/// <summary>
		/// Both arguments are dropped, unlike Android, where the event keeps its action and key
		/// code.
		/// </summary>
		public KeyEvent(KeyEventActions action, Keycode code) { }
	}

	public class ContextThemeWrapper : ContextWrapper { }

	public class Window : Java.Lang.Object
	{
		internal Window(View decor) { DecorView = decor; }
		/// <summary>The root of the activity's views (what SetContentView filled).</summary>
		public View DecorView { get; }
	}

	public class View : Java.Lang.Object
	{
		IOnClickListener onClick;
		IOnLongClickListener onLongClick;
		EventHandler click;
		internal bool ContextMenuRegistered;

		public View(Context context) { Context = context; }
		public View(Context context, IAttributeSet attrs) : this(context)
		{
			if (Attr(attrs, "id") is string id) Id = AppRes.Ref(id) is int v && v != 0 ? v : NoId;
			Visibility = Attr(attrs, "visibility") switch { "gone" => ViewStates.Gone, "invisible" => ViewStates.Invisible, _ => ViewStates.Visible };
			if (Attr(attrs, "onClick") is string m) onClick = new DeclaredClick(m);
		}
		public View(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs) { }

		internal static string Attr(IAttributeSet attrs, string name) => attrs?.GetAttributeValue(AppRes.AndroidNs.NamespaceName, name);

		public const int NoId = -1;
		public Context Context { get; }
		public int Id { get; set; } = NoId;
		public ViewStates Visibility { get; set; }
		public ViewGroup Parent { get; internal set; }
		/// <summary>
		/// Always null here, while on Android an attached view gives its window's token.
		/// </summary>
		public IBinder WindowToken => null;
		/// <summary>Host: the colour SetBackgroundColor gave.</summary>
		public Color BackgroundColor { get; private set; }
		public int MeasuredWidth { get; private set; }

		public event EventHandler Click { add { onClick = null; click += value; } remove { click -= value; } }
		public void SetOnClickListener(IOnClickListener l) { click = null; onClick = l; }
		public void SetOnLongClickListener(IOnLongClickListener l) => onLongClick = l;

		public bool PerformClick()
		{
			if (onClick != null) onClick.OnClick(this);
			else if (click != null) click(this, EventArgs.Empty);
			else return false;
			return true;
		}

		public bool PerformLongClick()
		{
			if (onLongClick != null) return onLongClick.OnLongClick(this);
			if (ContextMenuRegistered && Context is App.Activity a) { a.OpenContextMenu(this); return true; }
			return false;
		}

		/// <summary>
		/// Always true here, even for a view that cannot take focus, where Android returns false.
		/// </summary>
		public bool RequestFocus() => true;
		public void SetBackgroundColor(Color color) => BackgroundColor = color;

		protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) => SetMeasuredDimension(0, 0);
		/// <summary>
		/// Only the width is kept, while Android records the measured height as well.
		/// </summary>
		protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) => MeasuredWidth = measuredWidth;
		protected virtual void OnDetachedFromWindow() { }

		public View FindViewById(int id) => Find(id);
		public T FindViewById<T>(int id) where T : View => (T)Find(id);
		internal virtual View Find(int id) => Id == id ? this : null;
		internal virtual void Detach() => OnDetachedFromWindow();

		public interface IOnClickListener { void OnClick(View v); }
		public interface IOnLongClickListener { bool OnLongClick(View v); }

		/// <summary>android:onClick="M": the public method M(View) of the view's context.</summary>
		sealed class DeclaredClick : Java.Lang.Object, IOnClickListener
		{
			readonly string name;
			public DeclaredClick(string name) { this.name = name; }
			public void OnClick(View v)
			{
				var m = v.Context.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance, null, new[] { typeof(View) }, null)
					?? throw new InvalidOperationException($"{v.Context.GetType().Name} has no public method {name}(View) for android:onClick");
				try { m.Invoke(v.Context, new object[] { v }); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			}
		}
	}

	public class ViewGroup : View
	{
		internal readonly List<View> Children = new();
		public ViewGroup(Context context) : base(context) { }
		public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
		/// <summary>
		/// The style argument is dropped, unlike Android, where it supplies default attribute
		/// values.
		/// </summary>
		public ViewGroup(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs) { }

		public int ChildCount => Children.Count;
		public View GetChildAt(int index) => index >= 0 && index < Children.Count ? Children[index] : null;
		public int IndexOfChild(View child) => Children.IndexOf(child);
		public void AddView(View child) => AddView(child, -1);
		public virtual void AddView(View child, int index)
		{
			// A child that already has a parent is moved here, whereas Android throws
			// IllegalStateException instead.
			child.Parent?.RemoveView(child);
			if (index < 0 || index > Children.Count) Children.Add(child); else Children.Insert(index, child);
			child.Parent = this;
		}
		public virtual void RemoveView(View view) { if (Children.Remove(view)) { view.Parent = null; view.Detach(); } }
		public virtual void RemoveAllViews() { foreach (var c in Children.ToList()) RemoveView(c); }
		internal override View Find(int id) => base.Find(id) ?? Children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);
		internal override void Detach() { foreach (var c in Children.ToList()) c.Detach(); base.Detach(); }
	}

	/// <summary>Builds views from Resources/layout/&lt;name&gt;.axml, the name being the app's Resource.Layout field of the id.</summary>
	public class LayoutInflater : Java.Lang.Object
	{
		static readonly Dictionary<string, Type> types = new();
		internal LayoutInflater(Context context) { Context = context; }
		public Context Context { get; }

		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			var name = AppRes.Name("Layout", resource) ?? throw new InflateException($"no Resource.Layout field has the value {resource}");
			var file = AppRes.File("layout", name) ?? throw new InflateException($"no layout file {name}.axml in {AndroidHost.ResourcesDir}/layout");
			var el = XDocument.Load(file).Root;
			if (el.Name.LocalName == "merge")
			{
				if (root == null || !attachToRoot) throw new InflateException("<merge /> needs a root to attach to");
				AddChildren(root, el);
				return root;
			}
			var view = Create(el);
			if (root == null || !attachToRoot) return view;
			root.AddView(view);
			return root;
		}

		void AddChildren(ViewGroup group, XElement el)
		{
			foreach (var c in el.Elements())
			{
				switch (c.Name.LocalName)
				{
					case "requestFocus": continue;
					case "include":
						int at = group.ChildCount;
						Inflate(AppRes.Ref((string)c.Attribute("layout")), group, true);
						if (c.Attribute(AppRes.AndroidNs + "id") is XAttribute id && group.GetChildAt(at) is View v) v.Id = AppRes.Ref(id.Value);
						continue;
					default: group.AddView(Create(c)); continue;
				}
			}
		}

		View Create(XElement el)
		{
			var name = el.Name.LocalName == "view" ? (string)el.Attribute("class") : el.Name.LocalName;
			var attrs = new XmlAttributeSet(el);
			var type = Resolve(name);
			View view;
			// An unknown tag becomes a FrameLayout if it has child elements, or a plain View if
			// not, whereas Android's inflater throws InflateException for a class it cannot find.
			if (type == null) view = el.HasElements ? new FrameLayout(Context, attrs) : new View(Context, attrs);
			else
			{
				try { view = (View)Activator.CreateInstance(type, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { Context, attrs }, null); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
				catch (MissingMethodException) { throw new InflateException($"{type.FullName} has no (Context, IAttributeSet) constructor"); }
			}
			if (view is ViewGroup g) AddChildren(g, el);
			return view;
		}

		static Type Resolve(string name)
		{
			lock (types)
			{
				if (types.TryGetValue(name, out var t)) return t;
				bool Fit(Type x) => typeof(View).IsAssignableFrom(x) && !x.IsAbstract;
				if (!name.Contains('.'))
					t = new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." }
						.Select(ns => typeof(View).Assembly.GetType(ns + name)).FirstOrDefault(x => x != null && Fit(x));
				else
					t = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
						.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
						.FirstOrDefault(x => Fit(x) && string.Equals(x.FullName, name, StringComparison.OrdinalIgnoreCase));
				return types[name] = t;
			}
		}
	}

	public class InflateException : Exception { public InflateException(string message) : base(message) { } }

	sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
	{
		readonly XElement el;
		public XmlAttributeSet(XElement el) { this.el = el; }
		public string GetAttributeValue(string namespaceUri, string attribute) =>
			(string)el.Attribute(XName.Get(attribute, namespaceUri ?? "")) ?? (string)el.Attribute(attribute);
	}

	public interface IContextMenuContextMenuInfo { }

	public interface IMenuItem
	{
		int ItemId { get; }
		IContextMenuContextMenuInfo MenuInfo { get; }
	}

	public interface IMenu { IMenuItem Add(int groupId, int itemId, int order, string title); }
	public interface IContextMenu : IMenu { }

	sealed class ContextMenu : Java.Lang.Object, IContextMenu
	{
		internal readonly List<MenuItem> Items = new();
		readonly IContextMenuContextMenuInfo info;
		public ContextMenu(IContextMenuContextMenuInfo info) { this.info = info; }
		public IMenuItem Add(int groupId, int itemId, int order, string title)
		{
			var item = new MenuItem { ItemId = itemId, Order = order, Title = title, MenuInfo = info };
			Items.Insert(Items.Count(i => i.Order <= order), item);
			return item;
		}

		internal sealed class MenuItem : Java.Lang.Object, IMenuItem
		{
			public int ItemId { get; set; }
			public int Order;
			public string Title;
			public IContextMenuContextMenuInfo MenuInfo { get; set; }
		}
	}
}

namespace Android.Views.InputMethods
{
	[Flags] public enum ShowFlags { Forced = 2 }
	[Flags] public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1 }
	public enum ImeAction { Search = 3 }

	/// <summary>There is no keyboard: every call is a no-op.</summary>
	public class InputMethodManager : Java.Lang.Object
	{
		public bool ShowSoftInput(View view, ShowFlags flags) => true;
		public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) { }
		public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => true;
	}
}
