/*
 * Declares three toggle-only flags for AUXILIARY_OUTPUT nodes, with consecutive codes 9673 to 9675
 * and no alarm category.
 */
using Solrovia.Unison.Abstractions.Enums;

namespace SSMS.Schema.Statuses
{
    [SsmsDeviceTypeStatuses(Nodes.SSMNodeType.AUXILIARY_OUTPUT)]
    public class OutputStatuses : SsmsStatuses
    {
        [SsmsToggleActivity(9675)]
        public bool Blocked { get; set; }

        [SsmsToggleActivity(9674)]
        public bool FeedbackActive { get; set; }

        [SsmsToggleActivity(9673)]
        public bool Pulse { get; set; }
    }
}
