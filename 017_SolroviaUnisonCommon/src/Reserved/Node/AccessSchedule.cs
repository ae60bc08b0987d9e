namespace Solrovia.Unison.Common.Reserved.Node
{
    /// <summary>
    /// The platform's access schedule type, registered by the reserved schema.
    /// </summary>
    public class AccessSchedule
    {
    }
}
