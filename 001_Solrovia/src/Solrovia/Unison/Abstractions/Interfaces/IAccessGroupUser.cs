/*
 * Gives a user's place in an access group two validity windows: a ValidFrom/ValidUntil pair and a
 * separate manual pair.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using System;

    public interface IAccessGroupUser : IDatastoreEntity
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

        /// <summary>
        /// The manual pair is kept apart from ValidFrom/ValidUntil, and the interface does not tie
        /// the two pairs together.
        /// </summary>
        DateTime ManualValidFrom
        {
            get;
            set;
        }

        DateTime ManualValidUntil
        {
            get;
            set;
        }
    }
}
