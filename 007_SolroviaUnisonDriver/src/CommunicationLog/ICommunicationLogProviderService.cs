/*
 * Declares how a communication log entry is queued, with a bool result.
 */
namespace Solrovia.Unison.Driver.CommunicationLog
{
    interface ICommunicationLogProviderService
    {
        bool Enqueue(CommunicationLogInfo communicationLogReq);
    }
}
