/*
 * Declares one Tamper-category flag for READER_GROUP_DEVICE nodes, listing two toggle codes, 19041
 * and 19054.
 */
using Solrovia.Unison.Abstractions.Enums;

namespace SSMS.Schema.Statuses
{
    [SsmsDeviceTypeStatuses(Nodes.SSMNodeType.READER_GROUP_DEVICE)]
    public class ReaderGroupStatuses : SsmsStatuses
    {
        [SsmsAlarmCategory(GlobalAlarmType.Tamper)]
        [SsmsToggleActivity(19041)]
        [SsmsToggleActivity(19054)]
        public bool MonitorPointTamperAlarm { get; set; }
    }
}
