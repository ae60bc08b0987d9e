namespace Solrovia.Unison.Driver.IdResolvers
{
    /// <summary>
    /// Common base of the resolver definitions a driver author supplies: a deterministic
    /// (IDeterministicResolverDefintion) or a mapped (IMappedResolverDefinition) one.
    /// </summary>
    public interface IIdResolverDefinition
    {
    }
}
