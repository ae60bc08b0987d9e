/*
 * Disposable view of the access control data, where each property exposes one entity set as an
 * IQueryable so callers can compose queries before they run; dispose the context after use.
 */
namespace Solrovia.Unison.Driver.AccessControl
{
    using Solrovia.Unison.Model.Entities;
    using System;
    using System.Linq;

    public interface IAccessControlContext : IDisposable
    {
        IQueryable<Card> Cards { get; }
        IQueryable<CardProfileField> CardProfileFields { get; }
        IQueryable<CardProfile> CardProfiles { get; }
        IQueryable<User> Users { get; }
        IQueryable<AccessGroupUser> AccessGroupUsers { get; }
        IQueryable<AccessGroupMember> AccessGroupMembers { get; }
        IQueryable<AccessGroup> AccessGroups { get; }
        IQueryable<UserDataField> UserDataFields { get; }
    }
}
