/*
 * A list cell that inflates the layout it is given, keeps references to its child views, and fills
 * them from an OtakuContent in BindContent. It also implements ILazyLoader by passing each call on
 * to its three image views: the writer picture is always consulted, while the content picture and
 * the link image only count when visible. BindContent must run first, because it sets those
 * visibilities and hands each image view its URL and cache path. When the cell leaves the window,
 * all three images are recycled.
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
	public class ContentCell : LinearLayout, ILazyLoader
	{
		TextView roomName;
		TextView writerName;
		TextView writerComment;
		TextView writerDate;
		LazyImageView writerPicture;
		TextView contentText;
		LazyImageView contentPicture;
		TextView likeReplyText;
		Button likeButton;
		LinearLayout roomCell;
		LinearLayout parsedLink;
		TextView linkTitle;
		TextView linkDescription;
		TextView linkHost;
		SquareLazyImageView linkImage;
		ImageView followButton;

		/// <summary>
		/// The layout is inflated with attachToRoot true, so the FindViewById calls below search
		/// the inflated children. RoomCell and FollowButton are allowed to be absent (BindContent
		/// checks them for null), but the views dereferenced here must exist in every layout passed
		/// in.
		/// </summary>
		public ContentCell (ViewGroup parent, int layoutResource) : base(parent.Context)
		{
			LayoutInflater inflater = parent.Context.GetSystemService (Context.LayoutInflaterService) as LayoutInflater;
			inflater.Inflate (layoutResource, this, true);
			roomCell = FindViewById<LinearLayout> (Resource.Id.RoomCell);
			roomName = FindViewById<TextView> (Resource.Id.RoomName);
			followButton = FindViewById<ImageView> (Resource.Id.FollowButton);
			writerName = FindViewById<TextView> (Resource.Id.WriterName);
			writerComment = FindViewById<TextView> (Resource.Id.WriterComment);
			writerDate = FindViewById<TextView> (Resource.Id.WriterDate);
			writerPicture = FindViewById<LazyImageView> (Resource.Id.WriterPicture);
			writerPicture.UseThumbnail = true;
			contentText = FindViewById<TextView> (Resource.Id.ContentText);
			contentPicture = FindViewById<LazyImageView> (Resource.Id.ContentPicture);
			likeReplyText = FindViewById<TextView> (Resource.Id.LikeReplyText);
			likeButton = FindViewById<Button> (Resource.Id.LikeButton);
			parsedLink = FindViewById<LinearLayout> (Resource.Id.ParsedLink);
			linkTitle = FindViewById<TextView> (Resource.Id.LinkTitle);
			linkDescription = FindViewById<TextView> (Resource.Id.LinkDescription);
			linkHost = FindViewById<TextView> (Resource.Id.LinkHost);
			linkImage = FindViewById<SquareLazyImageView> (Resource.Id.LinkImage);
			linkImage.Wide = true;
			likeButton.Text = OtakuLocalStrings.GetString ("like");
			Button replyButton = FindViewById<Button> (Resource.Id.ReplyButton);
			replyButton.Text = OtakuLocalStrings.GetString ("reply");
			Button shareButton = FindViewById<Button> (Resource.Id.ShareButton);
			shareButton.Text = OtakuLocalStrings.GetString ("share");
		}

		/// <summary>
		/// Returns true as soon as one image that matters still has a pending load. A hidden
		/// content or link image is ignored even if it has a pending URL left from an earlier
		/// binding.
		/// </summary>
		public bool NeedToLazyLoading()
		{
			if (writerPicture.NeedToLazyLoading ())
				return true;
			if (contentPicture.Visibility == ViewStates.Visible)
				if (contentPicture.NeedToLazyLoading ())
					return true;
			if (linkImage.Visibility == ViewStates.Visible)
				if (linkImage.NeedToLazyLoading ())
					return true;
			return false;
		}

		/// <summary>
		/// Each pending image is awaited one after another, not in parallel, and a success does not
		/// stop the later loads. The result is true when at least one of the three reported a
		/// completed load.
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
			if (linkImage.Visibility == ViewStates.Visible) {
				if (linkImage.NeedToLazyLoading ()) {
					if (await linkImage.LazyLoadingNow ()) {
						isLazyLoadingDone = true;
					}
				}
			}
			return isLazyLoadingDone;
		}

		/// <summary>
		/// Hidden images are skipped, using the same visibility rules as the loading methods.
		/// </summary>
		public void LazyUpdateNow ()
		{
			writerPicture.LazyUpdateNow ();
			if (contentPicture.Visibility == ViewStates.Visible)
				contentPicture.LazyUpdateNow ();
			if (linkImage.Visibility == ViewStates.Visible)
				linkImage.LazyUpdateNow ();
		}

		/// <summary>
		/// All three images are recycled whatever their visibility, so images hidden by the latest
		/// binding are released too.
		/// </summary>
		public void RecycleLazyLoaded ()
		{
			writerPicture.RecycleLazyLoaded ();
			contentPicture.RecycleLazyLoaded ();
			linkImage.RecycleLazyLoaded ();
		}

		protected override void OnDetachedFromWindow ()
		{
			base.OnDetachedFromWindow ();
			RecycleLazyLoaded ();
		}

		/// <summary>
		/// Full-content mode is inferred from the layout: it is true only when the text view's
		/// auto-link mask is exactly WebUrls. A mask that combines WebUrls with other options gives
		/// false.
		/// </summary>
		bool showFullContent {
			get {
				return contentText.AutoLinkMask == Android.Text.Util.MatchOptions.WebUrls;
			}
		}

		public void BindContent (OtakuContent content)
		{
			// Room header views exist only in layouts that contain RoomCell. The follow icon shows
			// the controller's current follow state for this room.
			if (roomCell != null) {
				roomName.Text = content.RoomName;
				if (followButton != null) {
					if (OtakuController.CheckThisFollow (content.RoomNo))
						followButton.SetImageResource (Resource.Drawable.follow);
					else
						followButton.SetImageResource (Resource.Drawable.unfollow);
				}
			}
			// In list mode the text is cut to the content's computed line count. In full mode the
			// layout's max-lines setting is left unchanged.
			if (!showFullContent)
				contentText.SetMaxLines (content.GetContentTextLines ());
			// These visibilities are set before the two blocks below, because those blocks test
			// them to decide whether to start loading.
			parsedLink.Visibility = content.Link != null ? ViewStates.Visible : ViewStates.Gone;
			contentPicture.Visibility = content.FileNameList.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
			if (parsedLink.Visibility == ViewStates.Visible) {
				linkTitle.Text = content.Link.Title;
				linkDescription.Text = content.Link.Description;
				linkHost.Text = content.Link.GetHostName ();
				// The link image is cached under the string hash of its URL, while content
				// pictures below are cached under their file name.
				linkImage.LazyLoading (content.Link.Image,
					OtakuAndroidHelper.GetCachePath (content.Link.Image.GetHashCode ().ToString ()));
			}
			if (contentPicture.Visibility == ViewStates.Visible) {
				// Only the first file name is shown, even when the list holds several.
				contentPicture.LazyLoading (OtakuAddress.ContentPictureURL + content.FileNameList [0],
					OtakuAndroidHelper.GetCachePath (content.FileNameList [0]));
			}
			writerName.Text = OtakuLocalStrings.LocalizedUserName (content.WriterNo);
			writerComment.Text = content.WriterComment;
			// The like/reply summary is hidden only when both counts are zero.
			if (content.ReplyCount > 0 || content.LikeCount > 0) {
				likeReplyText.Visibility = ViewStates.Visible;
				likeReplyText.Text = OtakuLocalStrings.LocalizedLikeReplyText (content.LikeCount, content.ReplyCount);
			} else {
				likeReplyText.Visibility = ViewStates.Gone;
			}
			writerPicture.LazyLoading (OtakuAddress.UserPictureURL + content.WriterNo, 
				OtakuAndroidHelper.ProfilePath (content.WriterNo));
			if (!showFullContent) {
				writerDate.Text = OtakuLocalStrings.LocalizedDate (content.CreatedDate);
			} else {
				writerDate.Text = OtakuLocalStrings.LocalizedFullDate (content.CreatedDate);
			}

			contentText.Text = OtakuLocalStrings.ParseMention (content.MessageText);

			// A liked post gets bold text in the liked color, and the else branch resets both
			// properties because the cell may be reused.
			if(OtakuController.CheckThisLike(content.BoardNo)) {
				likeButton.SetTypeface (null, TypefaceStyle.Bold);
				likeButton.SetTextColor (OtakuColors.likedColor);
			} else {
				likeButton.SetTypeface(null, TypefaceStyle.Normal);
				likeButton.SetTextColor (OtakuColors.likeColor);
			}
		}
	}
}
