/*
 * A list row for a single reply that shows either the reply itself or, when bound to null, a "load
 * more" button in its place. It lazily loads the writer's thumbnail and an optional picture, and
 * passes ILazyLoader calls to these two image views. The content picture counts only while
 * visible. Both images are recycled when the row is detached from the window.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;

namespace OtakusRoom
{
	public class ReplyCell : LinearLayout, ILazyLoader
	{
		TextView writerName;
		TextView writerComment;
		TextView writerDate;
		LazyImageView writerPicture;
		SquareLazyImageView contentPicture;
		TextView contentText;
		LinearLayout replyCell;
		Button moreButton;

		/// <summary>
		/// Always inflates Resource.Layout.ReplyCell, which must contain the reply body and the
		/// ReplyMoreCell button, since both are dereferenced here or in BindContent.
		/// </summary>
		public ReplyCell (ViewGroup parent) : base(parent.Context)
		{
			LayoutInflater inflater = parent.Context.GetSystemService (Context.LayoutInflaterService) as LayoutInflater;
			inflater.Inflate (Resource.Layout.ReplyCell, this, true);
			writerName = FindViewById<TextView> (Resource.Id.WriterName);
			writerComment = FindViewById<TextView> (Resource.Id.WriterComment);
			writerDate = FindViewById<TextView> (Resource.Id.WriterDate);
			writerPicture = FindViewById<LazyImageView> (Resource.Id.WriterPicture);
			writerPicture.UseThumbnail = true;
			contentPicture = FindViewById<SquareLazyImageView> (Resource.Id.ContentPicture);
			contentPicture.Wide = true;
			contentText = FindViewById<TextView> (Resource.Id.ContentText);
			replyCell = FindViewById<LinearLayout> (Resource.Id.ReplyCell);
			moreButton = FindViewById<Button> (Resource.Id.ReplyMoreCell);
			moreButton.Text = OtakuLocalStrings.GetString ("load_more_reply");
		}

		/// <summary>
		/// The writer picture is always checked. The content picture is checked only when the last
		/// binding made it visible.
		/// </summary>
		public bool NeedToLazyLoading()
		{
			if (writerPicture.NeedToLazyLoading ())
				return true;
			if (contentPicture.Visibility == ViewStates.Visible)
				if (contentPicture.NeedToLazyLoading ())
					return true;
			return false;
		}

		/// <summary>
		/// Loads run one after another and none is skipped after a success. The result is true if
		/// either image reported a completed load.
		/// </summary>
		public async Task<bool> LazyLoadingNow ()
		{
			bool isLazyLoadingDone = false;
			if (writerPicture.NeedToLazyLoading ()) {
				if (await writerPicture.LazyLoadingNow ()) {
					isLazyLoadingDone = true;
				}
			}
			if (contentPicture.Visibility == ViewStates.Visible) {
				if (contentPicture.NeedToLazyLoading ()) {
					if (await contentPicture.LazyLoadingNow ()) {
						isLazyLoadingDone = true;
					}
				}
			}
			return isLazyLoadingDone;
		}

		public void LazyUpdateNow ()
		{
			writerPicture.LazyUpdateNow ();
			if (contentPicture.Visibility == ViewStates.Visible)
				contentPicture.LazyUpdateNow ();
		}

		/// <summary>
		/// Both images are recycled regardless of visibility.
		/// </summary>
		public void RecycleLazyLoaded ()
		{
			writerPicture.RecycleLazyLoaded ();
			contentPicture.RecycleLazyLoaded ();
		}

		protected override void OnDetachedFromWindow ()
		{
			base.OnDetachedFromWindow ();
			RecycleLazyLoaded ();
		}

		/// <summary>
		/// Null turns the row into the "more" button by hiding the reply body. Both branches set
		/// both visibilities because rows are reused.
		/// </summary>
		public void BindContent (OtakuReply reply)
		{
			if (reply != null) {
				replyCell.Visibility = ViewStates.Visible;
				moreButton.Visibility = ViewStates.Gone;
				writerName.Text = OtakuLocalStrings.LocalizedUserName (reply.WriterNo);
				writerComment.Text = reply.WriterComment;
				writerDate.Text = OtakuLocalStrings.LocalizedDate (reply.CreatedDate);
				contentText.Text = OtakuLocalStrings.ParseMention (reply.MessageText);
				writerPicture.LazyLoading (OtakuAddress.UserPictureURL + reply.WriterNo, OtakuAndroidHelper.ProfilePath(reply.WriterNo));
				// Only FileName1 is shown. An empty or null name hides the picture, so nothing is
				// loaded for it.
				if (string.IsNullOrEmpty (reply.FileName1)) {
					contentPicture.Visibility = ViewStates.Gone;
				} else {
					contentPicture.Visibility = ViewStates.Visible;
					contentPicture.LazyLoading (OtakuAddress.ContentPictureURL + reply.FileName1,
						OtakuAndroidHelper.GetCachePath (reply.FileName1));
				}
			} else {
				replyCell.Visibility = ViewStates.Gone;
				moreButton.Visibility = ViewStates.Visible;
			}
		}
	}
}
