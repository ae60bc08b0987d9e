/*
 * One member of an access code: a reader or reader-group node, its activation window, the time
 * code that applies to it, and which device kind it is.
 */
using System;
using SSMS.Schema.Nodes;

namespace SSMS.Driver.Import
{
    public class SsmsAccessGroupMember
    {
        public int NodeId { get; set; }
        public string NodeName { get; set; }

        public DateTime ActivateTime { get; set; }
        public DateTime InactivateTime { get; set; }

        public int TimeCodeId { get; set; }
        public string TimeCodeDescription { get; set; }
        public SSMNodeType NodeType { get; set; }
    }
}
