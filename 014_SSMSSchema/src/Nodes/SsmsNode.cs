namespace SSMS.Schema.Nodes
{
    /// <summary>
    /// Base for every device node; each subclass fixes NodeType to a single SSMNodeType value.
    /// </summary>
    public abstract class SsmsNode
    {
        public abstract SSMNodeType NodeType { get; }

        /// <summary>
        /// Gets or Sets the SSMS Database Id.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or Sets the SSMS Company Id
        /// </summary>
        public int CompanyId { get; set; }

        /// <summary>
        /// Gets or Sets the semi-colon delimited list of commands needed for SsmsDegradedMode
        /// </summary>
        public string ManualCommands { get; set; }

        /// <summary>
        /// Free text status string; its format is not enforced here.
        /// </summary>
        public string Statuses { get; set; }
    }
}
