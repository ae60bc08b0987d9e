namespace Solrovia.Unison.Driver.IdResolvers
{
    /// <summary>
    /// A utility for driver to resolve Id's from external systems into internal Unison Integer Key's that represent the same
    /// concept for use in communication with Unison service database and operations.   
    /// </summary>
    public interface IIdResolver
    {
        /// <summary>
        /// Retrieve the internal Unison Key corresponding to an external Id
        /// </summary>
        int? ResolvePk(object id);
        
        /// <summary>
        /// Retrieve the external Id corresponding to an internal Unison Key
        /// </summary>
        object ResolveId(int pk);
    }
}
