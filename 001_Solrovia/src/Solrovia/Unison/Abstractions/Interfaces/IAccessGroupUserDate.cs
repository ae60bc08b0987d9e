/*
 * Gives a user date entry an OwnerData string and a validity window from ValidFrom to ValidUntil.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using System;

    public interface IAccessGroupUserDate : IDatastoreEntity
    {
        string OwnerData
        {
            get;
            set;
        }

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
