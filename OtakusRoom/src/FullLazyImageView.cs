/*
 * Overrides the lazy loader's decode and measurement: the base measure supplies the width, and the
 * drawable's intrinsic size scales the height.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;

namespace OtakusRoom
{
	public class FullLazyImageView : LazyImageView
	{
		#region Constructors

		private FullLazyImageView (Context context)
			: base (context)
		{
			
		}

		public FullLazyImageView (Context context, IAttributeSet attrs)
			: base (context, attrs)
		{
			
		}

		public FullLazyImageView (Context context, IAttributeSet attrs, int defStyle)
			: base (context, attrs, defStyle)
		{

		}
		#endregion

		protected override Bitmap LoadBitmap (string path)
		{
			return OtakuAndroidHelper.DecodeBitmap (path, 500, 500);
		}

		protected override void OnMeasure (int widthMeasureSpec, int heightMeasureSpec)
		{
			base.OnMeasure (widthMeasureSpec, heightMeasureSpec);

			var width = this.MeasuredWidth;
			// Height is width × intrinsic height ÷ intrinsic width. For example, width 1080 with a
			// 400×300 drawable gives 1080 × 0.75 = 810.
			var intrinsicHeight = this.Drawable.IntrinsicHeight;
			var intrinsicWidth = this.Drawable.IntrinsicWidth;

			// calculate the image height.
			var scaledHeight = (int)(width * ((float)intrinsicHeight / intrinsicWidth));

			// Replaces the base result. The int cast truncates the product.
			this.SetMeasuredDimension (width, scaledHeight);
		}
	}
}
