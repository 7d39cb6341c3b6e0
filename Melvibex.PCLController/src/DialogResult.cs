/*
 * Button choice returned by IPCLController.ShowMessageBox, with None as the default value.
 */
namespace Melvibex.PCLController
{
    public enum DialogResult
    {
        None,
        Ok,
        Cancel,
        Abort,
        Retry,
        Ignore,
        Yes,
        No
    }
}
