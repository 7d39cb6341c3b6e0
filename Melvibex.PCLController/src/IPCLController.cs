/*
 * Platform services a shared UI layer calls: message boxes that resolve asynchronously to the
 * pressed button, toasts, browsing, keyboard and waiting-indicator control, and device
 * identifiers.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Melvibex.PCLController
{
    public interface IPCLController
    {
        Task<DialogResult> ShowMessageBox(string text, DialogButtons buttons = DialogButtons.Ok);

        void ShowToast(string text);

        void Browse(string url);

        void ShowKeyboard();

        void HideKeyboard();

        CancellationToken ShowWaiting();

        void HideWaiting();

        Task<string> LoadPushId();

        Task<string[]> LoadHtmlAsync(string url);

        string GetAndroidId();
    }
}
