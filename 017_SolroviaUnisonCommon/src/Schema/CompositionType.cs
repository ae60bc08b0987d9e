namespace Solrovia.Unison.Common.Schema
{
    /// <summary>
    /// Enum CompositionType
    /// </summary>
    [System.Flags]
    public enum CompositionType : short
    {
        /// <summary>
        /// The none
        /// </summary>
        None,
        /// <summary>
        /// The and
        /// </summary>
        And,
        /// <summary>
        /// The or
        /// </summary>
        Or,
        /// <summary>
        /// The all
        /// </summary>
        All = And | Or,
    }
}
