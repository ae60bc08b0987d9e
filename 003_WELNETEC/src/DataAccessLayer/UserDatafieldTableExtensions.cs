/*
 * Returns the non-deleted UserDataField rows through the table's element-collection cache, with
 * the list query as the factory.
 */
using NeoLinq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WELNETEC.DataAccessLayer
{
	public static class UserDataFieldTableExtensions
	{
		/// <summary>
		/// Created once per process run.
		/// </summary>
		private static readonly Guid UserDataFieldCacheKey = Guid.NewGuid();

		public static IReadOnlyCollection<UserDataField> GetCachedFields(this DatastoreTable<UserDataField> table)
		{
			return table.GetFromElementCollectionCache(UserDataFieldCacheKey, () => table.NotDeleted().ToList());
		}
	}

}
