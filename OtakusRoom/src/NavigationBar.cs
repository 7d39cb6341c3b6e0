/*
 * A navigation bar that inflates its own child views and exposes the title and two buttons, each
 * found by id on first access and cached.
 */
using Android.Widget;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Graphics;

namespace OtakusRoom
{
	public class NavigationBar : LinearLayout
	{
		Button rightButton;
		TextView titleText;
		Button extraButton;
		
		public NavigationBar(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			var inflater = context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;
			// attachToRoot true places the inflated children directly under this LinearLayout,
			// which is where the id lookups below search.
			inflater.Inflate(Resource.Layout.NavigationBar, this, true);
		}

		public Button RightButton
		{
			get
			{
				// A null lookup result is not cached, so the next access searches again.
				if (rightButton == null)
				{
					rightButton = base.FindViewById<Button>(Resource.Id.RightButton);
				}
				return rightButton;
			}
		}

		public TextView TitleText
		{
			get
			{
				if (titleText == null)
				{
					titleText = base.FindViewById<TextView>(Resource.Id.TitleText);
				}
				return titleText;
			}
		}

		public Button ExtraButton
		{
			get
			{
				if (extraButton == null)
				{
					extraButton = base.FindViewById<Button>(Resource.Id.ExtraButton);
				}
				return extraButton;
			}
		}

		public string Text
		{
			get
			{
				return TitleText.Text;
			}
			set
			{
				TitleText.Text = value;
			}
		}
	}
}
