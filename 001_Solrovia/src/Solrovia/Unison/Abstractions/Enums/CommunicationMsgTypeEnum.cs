/*
 * Numbers four communication message types from Info 0 to Command 3.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum CommunicationMsgTypeEnum
    {
        Info = 0,
        Response = 1,
        Event = 2,
        Command = 3
    }
}
