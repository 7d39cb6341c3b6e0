/*
 * Declares Styleable inside the partial Resource class as a set of public static int arrays, one
 * per styleable name, each starting as a zero-length array.
 */
namespace OtakusRoom
{
	// The rest of the app's R: the attribute arrays of the styleables that Resource.designer.cs hands on.
	public partial class Resource
	{
		public partial class Styleable
		{
			/// <summary>
			/// Every array here has Length 0, so reading any index from one throws
			/// IndexOutOfRangeException. The fields are not readonly, so an assignment replaces the
			/// whole array.
			/// </summary>
			public static int[] ActionBar = new int[0];
			public static int[] ActionBarLayout = new int[0];
			public static int[] ActionMenuItemView = new int[0];
			public static int[] ActionMenuView = new int[0];
			public static int[] ActionMode = new int[0];
			public static int[] ActivityChooserView = new int[0];
			public static int[] AdsAttrs = new int[0];
			public static int[] AlertDialog = new int[0];
			public static int[] AppCompatTextView = new int[0];
			public static int[] CustomWalletTheme = new int[0];
			public static int[] DrawerArrowToggle = new int[0];
			public static int[] LinearLayoutCompat = new int[0];
			public static int[] LinearLayoutCompat_Layout = new int[0];
			public static int[] ListPopupWindow = new int[0];
			public static int[] LoadingImageView = new int[0];
			public static int[] MapAttrs = new int[0];
			public static int[] MediaRouteButton = new int[0];
			public static int[] MenuGroup = new int[0];
			public static int[] MenuItem = new int[0];
			public static int[] MenuView = new int[0];
			public static int[] PopupWindow = new int[0];
			public static int[] PopupWindowBackgroundState = new int[0];
			public static int[] PullToRefresharpWrapper = new int[0];
			public static int[] SearchView = new int[0];
			public static int[] Spinner = new int[0];
			public static int[] SwitchCompat = new int[0];
			public static int[] TextAppearance = new int[0];
			public static int[] Theme = new int[0];
			public static int[] Toolbar = new int[0];
			/// <summary>
			/// Inside Styleable, the simple name View means this field rather than the
			/// Android.Views.View type.
			/// </summary>
			public static int[] View = new int[0];
			public static int[] ViewStubCompat = new int[0];
			public static int[] WalletFragmentOptions = new int[0];
			public static int[] WalletFragmentStyle = new int[0];
		}
	}
}
