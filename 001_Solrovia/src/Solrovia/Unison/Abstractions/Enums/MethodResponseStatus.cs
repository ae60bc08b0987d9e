/*
 * Numbers method response states in steps of 10, from None 0 to Error 80.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum MethodResponseStatus
    {
        None = 0,
        InProgress = 10,
        HandledWithRecall = 20,
        CanceledWithRecall = 30,
        Handled = 40,
        Canceled = 50,
        Queued = 60,
        Active = 70,
        Error = 80
    }
}
