/*
 * Declares the ILazyLoader contract and SquareLazyImageView. SquareLazyImageView is a
 * LazyImageView that adds only the constructor taking attributes, so it can be inflated from
 * layout XML.
 */
using System.Threading.Tasks;
using Android.Content;
using Android.Util;

namespace OtakusRoom
{
	public interface ILazyLoader
	{
		bool NeedToLazyLoading();
		Task<bool> LazyLoadingNow();
		void LazyUpdateNow();
		void RecycleLazyLoaded();
	}

	public class SquareLazyImageView : LazyImageView
	{
		public SquareLazyImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}
}
