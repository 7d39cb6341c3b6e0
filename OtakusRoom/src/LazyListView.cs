/*
 * A list view that drives ILazyLoader rows and signals when more items are needed. When scrolling
 * goes idle, TryLazyLoading starts one async loop. The loop picks the first visible row that still
 * needs data, awaits its fetch, and updates whatever view now sits at that position, repeating
 * until no row needs data. OnPause stops the search and the updates. The Scroll handler raises
 * LoadMoreActivated once per change in item count when the end of the list comes into view.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Util;
using PullToRefresharp.Android.Widget;
using Android.Widget;
using Melvibex.PCLController;

namespace OtakusRoom
{
	public class LazyListView : PullToRefresharp.Android.Widget.ListView 
	{
		bool scrollStopped = true;
		BitLocker locker = new BitLocker();

		public event EventHandler LoadMoreActivated;

		int loadingIndex;
		bool paused = false;
		bool loading = true;
		int previousTotalItemCount;

		public LazyListView(Context context): base(context)
		{
			Initialize();
		}
		public LazyListView(Context context, IAttributeSet attrs): base(context, attrs)
		{
			Initialize();
		}

		public LazyListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		ILazyLoader FindNextTarget()
		{
			lock (locker)
			{
				try
				{
					if (paused)
					{
						return null;
					}

					int first = this.FirstVisiblePosition;
					int last = this.LastVisiblePosition;
					// Positions are adapter positions, while GetChildAt takes an offset from the
					// first visible row. Example: position 12 with first visible 10 is child 2.
					for (int i = first; i <= last; i++)
					{
						if (GetChildAt(i - first) is ILazyLoader)
						{
							var item = (ILazyLoader)GetChildAt(i - first);
							if (item.NeedToLazyLoading() == true)
							{
								// Remembered so that the update after the await can find the row
								// by position again.
								loadingIndex = i;
								return item;
							}
						}
					}
					
				}
				catch (Exception)
				{

				}
				return null;
			}
		}
		async void LazyLoading()
		{
			while (true)
			{
				ILazyLoader target = FindNextTarget();
				if (target == null)
				{
					break;
				}
				
				if (await target.LazyLoadingNow())
				{
					lock (locker)
					{
						if (paused)
						{
							break;
						}
						try
						{
							int first = this.FirstVisiblePosition;
							int last = this.LastVisiblePosition;
							// Rows may scroll or be recycled during the await, so only a position
							// still on screen is updated. The view there decodes its own local
							// path.
							if (loadingIndex >= first && loadingIndex <= last)
							{
								ILazyLoader view = GetChildAt(loadingIndex - first) as ILazyLoader;
								if (view != null)
								{
									view.LazyUpdateNow();
								}
							}
						}
						catch (Exception)
						{
						}
					}
				}
			}
			// Releases the locker taken by TryEnter in TryLazyLoading so that a later idle scroll
			// can start a new loop.
			locker.Exit();
		}

		void UpdateNow()
		{
			lock (locker)
			{
				if (paused)
				{
					return;
				}
				try
				{
					int first = this.FirstVisiblePosition;
					int last = this.LastVisiblePosition;
					if (loadingIndex >= first && loadingIndex <= last)
					{
						ILazyLoader view = GetChildAt(loadingIndex - first) as ILazyLoader;
						if (view != null)
						{
							view.LazyUpdateNow();
						}
					}
				}
				catch (Exception)
				{

				}
			}
		}

		public void OnPause()
		{
			lock (locker)
			{
				paused = true;
			}
		}

		public void OnResume()
		{
			lock (locker)
			{
				paused = false;
			}
		}

		async public void TryLazyLoadingAfterDelay(int milliSeconds= 100)
		{			
			await Task.Delay(milliSeconds);
			TryLazyLoading();
		}

		public void TryLazyLoading()
		{
			if (scrollStopped)
			{
				// LazyLoading is started only when TryEnter succeeds; the loop calls Exit when it
				// finishes.
				if (locker.TryEnter())
				{
					LazyLoading();
				}
			}
		}

		void Initialize()
		{
			ScrollingCacheEnabled = false;
			ScrollStateChanged += delegate(object sender, ScrollStateChangedEventArgs e)
			{
				if (e.ScrollState == ScrollState.Idle)
				{
					scrollStopped = true;
					TryLazyLoading();
				}
				else
				{
					scrollStopped = false;
				}
			};
			Scroll += delegate(object sender, ScrollEventArgs e)
			{
				if (e.TotalItemCount == 0)
				{
					return;
				}
				// Because loading starts true, the first scroll with items only records the count.
				// After a load-more request, loading stays true until the count changes. Example:
				// with 20 items and 5 visible, first visible 15 triggers because 15 >= 20 - 5, and
				// the next trigger waits for a count other than 20.
				if (loading && e.TotalItemCount != previousTotalItemCount)
				{
					loading = false;
					previousTotalItemCount = e.TotalItemCount;

				}
				if (!loading && (e.FirstVisibleItem >= e.TotalItemCount - e.VisibleItemCount))
				{
					previousTotalItemCount = e.TotalItemCount;
					LoadMoreActivated(this, null);
					loading = true;
				}
			};

		}
	}
}
