using System;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using OtakusRoom.RealOtaku2;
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

		public ContentCell (ViewGroup parent, int layoutResource) : base(parent.Context)
		{
			LayoutInflater inflater = parent.Context.GetSystemService (Context.LayoutInflaterService) as LayoutInflater;
			inflater.Inflate (layoutResource, this, true);
			roomCell = FindViewById<LinearLayout> (Resource.Id.cellRoomBar);
			roomName = FindViewById<TextView> (Resource.Id.textView_room_name);
			followButton = FindViewById<ImageView> (Resource.Id.followButton);
			writerName = FindViewById<TextView> (Resource.Id.textView_writer_name);
			writerComment = FindViewById<TextView> (Resource.Id.textView_writer_comment);
			writerDate = FindViewById<TextView> (Resource.Id.textView_written_date);
			writerPicture = FindViewById<LazyImageView> (Resource.Id.imageView_writer);
			writerPicture.UseThumbnail = true;
			contentText = FindViewById<TextView> (Resource.Id.textView_message_text);
			contentPicture = FindViewById<LazyImageView> (Resource.Id.imageView_content);
			likeReplyText = FindViewById<TextView> (Resource.Id.textView_like_reply);
			likeButton = FindViewById<Button> (Resource.Id.button_like);
			parsedLink = FindViewById<LinearLayout> (Resource.Id.parsedLink);
			linkTitle = FindViewById<TextView> (Resource.Id.textView_link_title);
			linkDescription = FindViewById<TextView> (Resource.Id.textView_link_description);
			linkHost = FindViewById<TextView> (Resource.Id.textView_link_host);
			linkImage = FindViewById<SquareLazyImageView> (Resource.Id.imageView_link);
			linkImage.Wide = true;
			likeButton.Text = OtakuLocalStrings.GetString ("like");
			Button replyButton = FindViewById<Button> (Resource.Id.button_reply);
			replyButton.Text = OtakuLocalStrings.GetString ("reply");
			Button shareButton = FindViewById<Button> (Resource.Id.button_share);
			shareButton.Text = OtakuLocalStrings.GetString ("share");
		}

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

		public void LazyUpdateNow ()
		{
			writerPicture.LazyUpdateNow ();
			if (contentPicture.Visibility == ViewStates.Visible)
				contentPicture.LazyUpdateNow ();
			if (linkImage.Visibility == ViewStates.Visible)
				linkImage.LazyUpdateNow ();
		}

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

		bool showFullContent {
			get {
				return contentText.AutoLinkMask == Android.Text.Util.MatchOptions.WebUrls;
			}
		}

		public void BindContent (OtakuContent content)
		{
			if (roomCell != null) {
				roomName.Text = content.RoomName;
				if (followButton != null) {
					if (OtakuController.CheckThisFollow (content.RoomNo))
						followButton.SetImageResource (Resource.Drawable.heart);
					else
						followButton.SetImageResource (Resource.Drawable.ic_new_heart);
				}
			}
			if (!showFullContent)
				contentText.SetMaxLines (content.GetContentTextLines ());
			parsedLink.Visibility = content.Link != null ? ViewStates.Visible : ViewStates.Gone;
			contentPicture.Visibility = content.FileNameList.Count == 0 ? ViewStates.Gone : ViewStates.Visible;
			if (parsedLink.Visibility == ViewStates.Visible) {
				linkTitle.Text = content.Link.Title;
				linkDescription.Text = content.Link.Description;
				linkHost.Text = content.Link.GetHostName ();
				linkImage.LazyLoading (content.Link.Image,
					OtakuAndroidHelper.GetCachePath (content.Link.Image.GetHashCode ().ToString ()));
			}
			if (contentPicture.Visibility == ViewStates.Visible) {
				contentPicture.LazyLoading ("http://media.example:31253/GetPicture.102?key=" + content.FileNameList [0],
					OtakuAndroidHelper.GetCachePath (content.FileNameList [0]));
			}
			writerName.Text = OtakuLocalStrings.LocalizedUserName (content.WriterNo);
			writerComment.Text = content.WriterComment;
			if (content.ReplyCount > 0 || content.LikeCount > 0) {
				likeReplyText.Visibility = ViewStates.Visible;
				likeReplyText.Text = OtakuLocalStrings.LocalizedLikeReplyText (content.LikeCount, content.ReplyCount);
			} else {
				likeReplyText.Visibility = ViewStates.Gone;
			}
			writerPicture.LazyLoading ("http://media.example:31253/UserPicture.102?key=" + content.WriterNo, 
				OtakuAndroidHelper.ProfilePath (content.WriterNo));
			if (!showFullContent) {
				writerDate.Text = OtakuLocalStrings.LocalizedDate (content.CreatedDate);
			} else {
				writerDate.Text = OtakuLocalStrings.LocalizedFullDate (content.CreatedDate);
			}

			contentText.Text = OtakuLocalStrings.ParseMention (content.MessageText);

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
