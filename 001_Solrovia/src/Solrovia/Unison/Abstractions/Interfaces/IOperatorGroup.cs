/*
 * Operator group with a read-only group type, an integer authority level and a string map security
 * level.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using Solrovia.Unison.Abstractions.Enums;

    public interface IOperatorGroup : IDatastoreEntity
    {
        OperatorGroupType GroupType { get; }

        int AuthorityLevel { get; set; }

        string MapSecurityLevel { get; set; }
    }
}
