/*
 * Exception that carries, next to its message, the offending node type group in a settable
 * property, so handlers can report which group was involved.
 */
using System;
using Solrovia.Licensing;

namespace WELNETEC.Licensing
{
    public class NodeLimitExceededException : Exception
    {
        public NodeLimitExceededException(string msg, NodeTypeGroup offenceNodeGroup) : base(msg)
        {
            OffenceNodeGroup = offenceNodeGroup;
        }

        public NodeTypeGroup OffenceNodeGroup { get; set; }
    }
}
