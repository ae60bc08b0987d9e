using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Abstractions.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Solrovia.Unison.Abstractions.Extensions
{
  /// <summary>
  /// Definiert Extensions für die Arbeit mit Entities
  /// </summary>
  public static class EntityExtensions
  {
    /// <summary>
    /// Bestimmt die Datenbankaktion an einem Entity
    /// </summary>
    /// <param name="entity">Entity</param>
    /// <param name="sinceVersion">Ältere Version, ab der nach der Versionsänderungen gesucht wird</param>
    /// <returns>Datenbankaktion des Entities</returns>
    public static DatabaseAction GetDbAction(
      this IDatastoreEntity entity,
      long sinceVersion)
    {
      // Deletion is checked first and ignores versions, so a record created and then deleted after
      // sinceVersion reports Delete, not Insert.
      if (entity.IsDeleted)
        return DatabaseAction.Delete;
      // Comparisons are strict: a version equal to sinceVersion counts as already known. A record
      // created after sinceVersion reports Insert even if it was updated later.
      if (entity.CreateVersion > sinceVersion)
        return DatabaseAction.Insert;
      if (entity.Version > sinceVersion)
        return DatabaseAction.Update;
      return DatabaseAction.None;
    }

    /// <summary>
    /// Bestimmt die Datenbankaktionen von Entities einer Liste
    /// </summary>
    /// <param name="list">Liste von Entities</param>
    /// <param name="sinceVersion">Ältere Version, ab der nach der Versionsänderungen gesucht wird</param>
    /// <remarks>Die Liste trägt per Definition immer alle Aktionen</remarks>
    /// <returns>Liste der Datenbankaktionen in der Liste</returns>
    public static DatabaseAction[] GetDbActions<T>(this IEnumerable<T> list, long sinceVersion) where T : IDatastoreEntity
    {
      // Each action appears once. An empty list gives an empty array, and None is included as soon
      // as one entity is unchanged.
      return list.Select(o => o.GetDbAction(sinceVersion)).Distinct().ToArray();
    }
  }
}
