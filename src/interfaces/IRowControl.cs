/*
 * Lets callers ask a row to cancel its asynchronous file operation.
 */
namespace appupdater.interfaces
{
    interface IRowControl
    {
        void CancelFileAsync();
    }
}
