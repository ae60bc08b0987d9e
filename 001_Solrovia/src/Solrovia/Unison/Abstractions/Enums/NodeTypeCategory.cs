/*
 * Numbers node type categories from None 0 to Driver 19 without gaps; None is the default value,
 * and each category has its own number.
 */
namespace Solrovia.Unison.Abstractions.Enums
{
    public enum NodeTypeCategory
    {
        None = 0,
        ConfigSchedule = 1,
        TimeTable = 2,
        CardReader = 3,
        DoorEnvironment = 4,
        Zone = 5,
        InputOutput = 6,
        Toolbox = 7,
        AlarmQueue = 8,
        CentralUnits = 9,
        Video = 10,
        Communication = 11,
        OperatorGroup = 12,
        Expression = 13,
        ProgramTimeTable = 14,
        PresenceZone = 15,
        Server = 16,
        ClientMachine = 17,
        AreaOfResponsibility = 18,
        Driver = 19,
    }
}
