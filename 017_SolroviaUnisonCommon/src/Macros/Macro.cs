using System.Collections.Generic;

namespace Solrovia.Unison.Common.Macros
{
    /// <summary>
    /// Base of every macro node type: the condition tree that triggers it and the actions it runs.
    /// Both are stored as XML through RawCondition and RawAction.
    /// </summary>
    public class Macro
    {
        public IMacroCondition Conditions { get; set; }

        public List<RawAction> Actions { get; set; }
    }

    /// <summary>
    /// The item a condition reads or an action runs on: a schedule, node type or manual node type
    /// instance and one of its properties (a status, level or command).
    /// </summary>
    public class MacroTarget
    {
        public TargetType TargetType { get; set; }
        public string InstanceId { get; set; }
        public string InstancePropertyId { get; set; }
        public string InstanceType { get; set; }
    }
}
