using System.Threading.Tasks;

namespace OtakusRoom
{
	public partial class ShowActivity
	{
		// shows the reply translated, or back in its own words
		async void TranslateReply(OtakuReply reply)
		{
			var token = ShowWaiting();
			try
			{
				reply.MessageText = await Translator.ToggleTranslate(reply.MessageText, token);
				contentReplyAdapter.NotifyDataSetChanged();
			}
			catch (TaskCanceledException)
			{
			}
			finally
			{
				HideWaiting();
			}
		}
	}
}
