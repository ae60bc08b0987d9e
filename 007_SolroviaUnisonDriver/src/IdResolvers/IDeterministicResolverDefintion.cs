namespace Solrovia.Unison.Driver.IdResolvers
{
    /// <summary>
    /// A definition of object Id's for use in a deterministic Unison Id Resolver.
    /// Implement this interface for use of a custom deterministic mapping of
    /// identifier object to Unison persistence object.
    /// Use this in preference to creating a new driver instance where possible as it will be able to be
    /// shared by multiple instances of your driver. Also use IdResolverDefinition as base class instead of this interface to provide some default behaviour and simpler implementation
    /// </summary>
    public interface IDeterministicResolverDefintion : IIdResolverDefinition
    {
        /// <summary>
        /// Calculate the ID that should be used as an arbitrary ID to represent the Unison Key
        /// </summary>
        object CalculateId(int pk);

        /// <summary>
        /// Calculate the Unison Key corresponding to an arbitrary Id object that can identify an external system object
        /// </summary>
        int CalculatePk(object id);

        /// <summary>
        /// Check to see if an arbitray Id object represents an unallocated (unresolved) identifier
        /// </summary>
        bool IsEmptyId(object id);

    }
}
