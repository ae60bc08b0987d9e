/*
 * LINQ helpers that take entities whose Pk appears in an EntitySnapshot, mark a list as deleted
 * and save the data context once.
 */
using Solrovia.Unison.Model.Interfaces;
using System.Collections.Generic;
using System.Linq;
namespace Solrovia.Unison.Driver.Core.Installation
{
	internal static class DiscardedEntityDeletionExtensions
	{
		public static List<T> WhichAreDiscarded<T>(this IQueryable<T> entities, EntitySnapshot existingKeys) where T : class, IMarkDeleted, IKey
		{
			// Materialises the query first, so the Pk check against the snapshot runs in memory.
			return entities.ToList().Where(existingKeys.ContainsEquivalent<T>).ToList();
		}
		public static void DeleteAndSave<T>(this List<T> deleteables, IUnisonDataContext dataContext) where T : IMarkDeleted
		{
			deleteables.ForEach(delegate(T d)
			{
				d.IsDeleted = true;
			});
			// A single SaveChanges persists every flag, including for an empty list.
			dataContext.SaveChanges();
		}
	}
}
