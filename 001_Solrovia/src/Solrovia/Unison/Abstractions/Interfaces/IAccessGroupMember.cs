/*
 * Gives an access group member a validity window from ValidFrom to ValidUntil; neither date is
 * nullable.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using System;

    public interface IAccessGroupMember : IDatastoreEntity
    {
        DateTime ValidFrom
        {
            get;
            set;
        }

        DateTime ValidUntil
        {
            get;
            set;
        }
    }
}
