/*
 * Button sets a message box can offer, passed to IPCLController.ShowMessageBox.
 */
namespace Melvibex.PCLController
{
    public enum DialogButtons
    {
        AbortRetryIgnore,
        Ok,
        OkCancel,
        RetryCancel,
        YesNo,
        YesNoCancel
    }
}
