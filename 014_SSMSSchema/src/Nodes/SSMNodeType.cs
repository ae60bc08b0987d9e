/*
 * Lists the SSMS node kinds. UNKNOWN_DEVICE at -1 marks an unrecognised kind, and the access code,
 * scheduled and trigger command entries use 1000 to 1002, above all the other codes.
 */
namespace SSMS.Schema.Nodes
{
    public enum SSMNodeType
    {
        UNKNOWN_DEVICE = -1,

        DOOR_DEVICE = 66, //B 0
        
        MONITORPOINT_DEVICE = 77, //M 12
        
        NODE_DEVICE = 78, //N 13

        AUXILIARY_OUTPUT = 79, //O 14

        READER_DEVICE = 82, //R 17

        FLOOR_GROUP_DEVICE = 102, //f 32

        FLOOR_DEVICE = 105, //i 35

        READER_GROUP_DEVICE = 114, //r 44

        INTRUSION_AREA = 118, //v 48

        CAMERA_DV_DEVICE = 93, //[ 80

        ACCESS_CODE_DEVICE = 1000,

        SCHEDULED_COMMAND_DEVICE = 1001,

        TRIGGER_COMMAND_DEVICE = 1002,
    }
}
