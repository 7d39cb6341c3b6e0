/*
 * Shows a timeline list whose kind comes from the intent extra TimelineKind, defaulting to
 * OtakuTimeLine.Korea. RefreshAsync loads the first page from the controller and replaces the
 * adapter contents, and LoadMoreAsync appends pages keyed by the last item shown. The Follow
 * timeline is loaded through its own controller call and is never paged further.
 */
namespace OtakusRoom
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using Android.OS;
    using Android.App;
    using Melvibex.PCLController;
    using Android.Views;
    using Android.Content;
    using Android.Widget;

    [Activity(
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.StateAlwaysHidden
        , LaunchMode = Android.Content.PM.LaunchMode.SingleTop
        )]
    public class TimelineActivity : OtakuActivity
    {
        int timelineKind;

        public TimelineActivity()
        {
        }

        protected override BaseAdapter CreateAdapter()
        {
            return new ContentAdapter(Resource.Layout.MainContentCell);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.Timeline);
            timelineKind = Intent.GetIntExtra("TimelineKind", OtakuTimeLine.Korea);

            navigationBar.Text = OtakuTimeLine.TitleFor(timelineKind) + " - TIMELINE beta";
            navigationBar.RightButton.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// The paging cursor is the last item's RoomNo for the Room timeline and its BoardNo for
        /// every other kind, so the adapter must hold at least one item. A null or empty page
        /// leaves the adapter unchanged.
        /// </summary>
        protected override async Task LoadMoreAsync()
        {
            if (timelineKind != OtakuTimeLine.Follow)
            {
                var lastContent = contentAdapter[contentAdapter.Count - 1];
                var list = await otakuController.LoadTimelineList(
                    timelineKind,
                    timelineKind == OtakuTimeLine.Room ? lastContent.RoomNo : lastContent.BoardNo
                );

                if (list != null && list.Count > 0)
                {
                    contentAdapter.Append(list);
                }
            }
        }

        protected override async Task RefreshAsync()
        {
            List<OtakuContent> list = null;
            if (timelineKind != OtakuTimeLine.Follow)
            {
                // long.MaxValue is passed as the starting cursor in place of an item number.
                list = await otakuController.LoadTimelineList(timelineKind, long.MaxValue);
            }
            else
            {
                list = await otakuController.LoadFollowTimelineList();
            }

            // A null list leaves the adapter as it is, while an empty list is still passed to
            // Refresh.
            if (list != null)
            {
                contentAdapter.Refresh(list);
            }
        }
    }
}
