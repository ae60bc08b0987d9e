/*
 * Converts device types to node types and back by a plain cast, so each value maps to the same
 * number.
 */
using QUARIRIA.MessageQueues.Constants;
using SSMS.Schema.Nodes;

namespace SSMS.Driver.Protocol
{
    public static class NodeTypeExtensions
    {
        public static SSMNodeType ToSSMNodeType(this enDeviceTypes deviceType)
        {
            return (SSMNodeType) deviceType;
        }

        public static enDeviceTypes ToenDeviceType(this SSMNodeType nodeType)
        {
            return (enDeviceTypes) nodeType;
        }
    }
}
