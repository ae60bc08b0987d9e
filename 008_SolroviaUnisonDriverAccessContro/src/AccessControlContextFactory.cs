/*
 * Hands out access-control contexts, each wrapping its own Unison data context and exposing only
 * the user, card and access-group tables as queryables. Disposing the returned context disposes
 * the data context it wraps, so each caller of New owns what it gets and must dispose it.
 */
namespace Solrovia.Unison.Driver.AccessControl
{
    using System.Linq;
    using Solrovia.Unison.Model.Entities;
    using Solrovia.Unison.Model.Interfaces;

    /// <summary>
    /// Opens access-control contexts over new Unison data contexts.
    /// </summary>
    internal class AccessControlContextFactory : IAccessControlContextFactory
    {
        private readonly IUnisonDataContextFactory _contextFactory;

        public AccessControlContextFactory(IUnisonDataContextFactory contextFactory)
        {
            _contextFactory = contextFactory;
        }

        /// <summary>
        /// Each call asks the factory for another data context.
        /// </summary>
        public IAccessControlContext New() => new AccessControlContext(_contextFactory.NewContext());

        /// <summary>
        /// The access-control tables of one Unison data context, which it disposes.
        /// </summary>
        private class AccessControlContext : IAccessControlContext
        {
            private readonly IUnisonDataContext _context;

            public AccessControlContext(IUnisonDataContext context)
            {
                _context = context;
            }

            /// <summary>
            /// Each property hands back the data context's table as is, so queries built on it need
            /// the context undisposed when they run.
            /// </summary>
            public IQueryable<Card> Cards => _context.Cards;
            public IQueryable<CardProfileField> CardProfileFields => _context.CardProfileFields;
            public IQueryable<CardProfile> CardProfiles => _context.CardProfiles;
            public IQueryable<User> Users => _context.Users;
            public IQueryable<AccessGroupUser> AccessGroupUsers => _context.AccessGroupUsers;
            public IQueryable<AccessGroupMember> AccessGroupMembers => _context.AccessGroupMembers;
            public IQueryable<AccessGroup> AccessGroups => _context.AccessGroups;
            public IQueryable<UserDataField> UserDataFields => _context.UserDataFields;

            public void Dispose() => _context.Dispose();
        }
    }
}
