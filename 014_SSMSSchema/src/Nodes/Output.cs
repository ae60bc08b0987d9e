/*
 * An auxiliary output node whose value pair starts at 10 and the Resource.Seconds string.
 * ValueTwoInteger has no default and starts at 0.
 */
using SSMS.Schema.Properties;

namespace SSMS.Schema.Nodes
{
    /// <inheritdoc />
    public class Output : SsmsNode
    {
        /// <inheritdoc />
        public override SSMNodeType NodeType => SSMNodeType.AUXILIARY_OUTPUT;

        public int ValueOne { get; set; } = 10;

        public string ValueTwo { get; set; } = Resource.Seconds;

        public int ValueTwoInteger { get; set; }
    }
}
