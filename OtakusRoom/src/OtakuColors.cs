/*
 * Holds two shared colours for the like and liked states, and a list cell that shows one room
 * search result. The cell shows the room name when RoomNo is positive and otherwise passes the
 * name through LocalizedMakeRoom.
 */
namespace OtakusRoom
{
    using System.Runtime.CompilerServices;
    using Android.Content;
    using Android.Graphics;
    using Android.Views;
    using Android.Widget;
    using Melvibex.PCLController;


    public static class OtakuColors
    {
        public static Color likeColor = Color.Rgb(85, 85, 85);
        public static Color likedColor = Color.Rgb(65, 163, 163);
    }

    public class SearchRoomCell : LinearLayout
    {
        private TextView roomName;

        public SearchRoomCell(ViewGroup parent)
            : base(parent.Context)
        {
            var inflater = parent.Context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;
            inflater.Inflate(Resource.Layout.SearchRoomCell, this, true);

            roomName = FindViewById<TextView>(Resource.Id.RoomName);
        }

        public void BindContent(SearchRoomResponse content)
        {
            // A RoomNo of 0 or less takes the else branch; for example RoomNo 0 with name X shows
            // LocalizedMakeRoom(X).
            if (content.RoomNo > 0)
            {
                roomName.Text = content.RoomName;
            }
            else
            {
                roomName.Text = OtakuLocalStrings.LocalizedMakeRoom(content.RoomName);
            }
        }
    }
}
