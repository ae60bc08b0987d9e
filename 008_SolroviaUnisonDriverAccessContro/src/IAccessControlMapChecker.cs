/*
 * Answers two yes-or-no questions, IsLinked and WasLinked, for an entity given by its type and
 * primary key.
 */
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Driver.AccessControl
{
    public interface IAccessControlMapChecker
    {
        bool IsLinked(AccessControlEntityType entityType, int entityPk);
        bool WasLinked(AccessControlEntityType entityType, int entityPk);
    }
}
