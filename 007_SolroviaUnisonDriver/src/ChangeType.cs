namespace Solrovia.Unison.Driver
{
    public enum ChangeType
    {
        /// <summary>
        /// Means no change at all.
        /// </summary>
        None, // A convenience value, indicates there was no change
        Added,
        Updated,
        Deleted
    }
}
