namespace Solrovia.Unison.Common.Schema
{
    /// <summary>
    /// The driver may opt to include IsHidden and Description in its node
    /// update payload.  As they were handled as part of the base on node update
    /// and may not be included as part of the driver node payload.
    /// </summary>
    [System.Flags]
    public enum ForceUpdateSettings : int
    {
        /// <summary>
        /// Zero means the driver payload forces neither field.
        /// </summary>
        None         = 0x0000,
        /// <summary>
        /// Bits combine; IsHidden | Description gives 3, forcing both fields.
        /// </summary>
        IsHidden     = 0x0001,
        Description  = 0x0002,
    }
}
