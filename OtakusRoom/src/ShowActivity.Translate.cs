using System.Net.Http;
using System.Threading.Tasks;

namespace OtakusRoom
{
	public partial class ShowActivity
	{
		// shows the reply translated, or back in its own words; a failed request leaves it as it was
		async void TranslateReply(OtakuReply reply)
		{
			bool failed = false;
			var token = ShowWaiting();
			try
			{
				reply.MessageText = await Translator.ToggleTranslate(reply.MessageText, token);
				contentReplyAdapter.NotifyDataSetChanged();
			}
			catch (TaskCanceledException)
			{
			}
			catch (HttpRequestException)
			{
				failed = true;
			}
			finally
			{
				HideWaiting();
			}
			if (failed)
				await ShowLocalizedMessageBox("error_request");
		}
	}
}
