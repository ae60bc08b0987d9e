/*
 * Numbers a communication message's direction: transmit 0, receive 1.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum CommunicationMsgDirectionEnum
    {
        Transmit = 0,
        Receive = 1
    }
}
