/*
 * Handle to a result of type T that may arrive later, with timed waits.
 */
namespace SSMS.Driver.Protocol
{
    public interface IAsyncResult<T>
    {
        T Result { get; }
        bool ResultIsAvailable { get; }
        bool Wait(int timeout);
        T ResultWithTimeout(int timeout);
    }
}
