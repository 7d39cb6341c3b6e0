/*
 * Builds one row of a history list from a layout resource and fills it from an OtakuHistory: a
 * background tint for marked entries, an optional content picture, writer and date text, summary
 * text, room name and a follow icon. The cell joins the list's lazy image loading through
 * ILazyLoader, where only the content picture is checked and loaded, and only while it is visible.
 * Both pictures release their loaded images when the cell is detached from its window.
 */
namespace OtakusRoom
{
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using Android.Content;
    using Android.Graphics;
    using Android.Provider;
    using Android.Support.V4.Widget;
    using Android.Util;
    using Android.Views;
    using Android.Widget;
    using Melvibex.PCLController;
    using Java.Lang;
    using Java.IO;

    public class HistoryCell : LinearLayout, ILazyLoader
    {
        private LinearLayout bgLayer;

        //writer
        private TextView writerName;
        private TextView writerDate;
        private LazyImageView writerPicture;

        //content
        private TextView contentText;
        private LazyImageView contentPicture;

        private TextView roomName;
        private ImageView followButton;

        /// <summary>
        /// Inflates layoutResource straight into this LinearLayout (attachToRoot true), so every
        /// FindViewById below searches the inflated children; the layout must contain all these
        /// ids, since FindViewById returns null for a missing one. Both pictures are set to use
        /// thumbnails.
        /// </summary>
        public HistoryCell(ViewGroup parent, int layoutResource)
            : base(parent.Context)
        {
            var inflater = parent.Context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;
            inflater.Inflate(layoutResource, this, true);

            bgLayer = FindViewById<LinearLayout>(Resource.Id.CellBackgroundLayer);

            writerName = FindViewById<TextView>(Resource.Id.WriterName);
            writerDate = FindViewById<TextView>(Resource.Id.WriterDate);
            writerPicture = FindViewById<LazyImageView>(Resource.Id.WriterPicture);
            writerPicture.UseThumbnail = true;

            contentText = FindViewById<TextView>(Resource.Id.ContentText);
            contentPicture = FindViewById<LazyImageView>(Resource.Id.ContentPicture);
            contentPicture.UseThumbnail = true;

            roomName = FindViewById<TextView>(Resource.Id.RoomName);
            followButton = FindViewById<ImageView>(Resource.Id.FollowButton);
        }

        /// <summary>
        /// Reports pending work only for the content picture, and only when it is Visible; a
        /// picture hidden by a bind with no file name and no link never asks to load.
        /// </summary>
        public bool NeedToLazyLoading()
        {
            if (contentPicture.Visibility == ViewStates.Visible && contentPicture.NeedToLazyLoading())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Repeats the NeedToLazyLoading check before awaiting, so a picture hidden since that
        /// check is not loaded and false is returned; true only when the picture's own load reports
        /// success.
        /// </summary>
        public async Task<bool> LazyLoadingNow()
        {
            var result = false;

            if (contentPicture.Visibility == ViewStates.Visible && contentPicture.NeedToLazyLoading())
            {
                if (await contentPicture.LazyLoadingNow())
                {
                    result = true;
                }
            }

            return result;
        }

        public void LazyUpdateNow()
        {
            if (contentPicture.Visibility == ViewStates.Visible)
            {
                contentPicture.LazyUpdateNow();
            }
        }

        /// <summary>
        /// Runs on detach and releases both pictures, including writerPicture, which the lazy-load
        /// methods above never touch.
        /// </summary>
        public void RecycleLazyLoaded()
        {
            writerPicture.RecycleLazyLoaded();
            contentPicture.RecycleLazyLoaded();
        }



        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            RecycleLazyLoaded();
        }

        /// <summary>
        /// Every branch sets its state either way (colour, picture visibility, follow icon), so a
        /// reused cell keeps nothing from the entry it showed before.
        /// </summary>
        public void BindContent(OtakuController controller, OtakuHistory history)
        {
            if (history.CheckMark)
            {
                this.bgLayer.SetBackgroundColor(Color.AliceBlue);
            }
            else
            {
                this.bgLayer.SetBackgroundColor(Color.White);
            }

            // The picture is shown when either a file name or a link exists, and a Link wins over
            // FileName1 when both are set. Example: FileName1 "a.jpg" with no Link loads
            // ContentPictureURL + "a.jpg" and caches it as a.jpg in the cache folder.
            if (string.IsNullOrEmpty(history.FileName1) && history.Link == null)
            {
                this.contentPicture.Visibility = ViewStates.Gone;
            }
            else
            {
                this.contentPicture.Visibility = ViewStates.Visible;
                if (history.Link == null)
                {
                    this.contentPicture.LazyLoading(
                        OtakuAddress.ContentPictureURL + history.FileName1,
                        OtakuAndroidHelper.GetCachePath(history.FileName1)
                    );
                }
                else
                {
                    // For a link, the image URL itself is the remote source, and the decimal text
                    // of its hash code is used as the cache file name.
                    this.contentPicture.LazyLoading(
                        history.Link.Image,
                        OtakuAndroidHelper.GetCachePath(history.Link.Image.GetHashCode().ToString())
                    );
                }
            }

            this.writerName.Text = OtakuLocalStrings.LocalizedHistoryWriter(history.Who, history.How);
            this.writerDate.Text = OtakuLocalStrings.LocalizedDate(history.When);
            this.contentText.Text = OtakuLocalStrings.ParseMention(history.SummaryText);
            this.roomName.Text = history.RoomName;

            // Follow state comes from the static CheckThisFollow with the history's Where, not
            // from the controller parameter.
            if (OtakuController.CheckThisFollow(history.Where))
            {
                this.followButton.SetImageResource(Resource.Drawable.follow);
            }
            else
            {
                this.followButton.SetImageResource(Resource.Drawable.unfollow);
            }
        }

    }
}
