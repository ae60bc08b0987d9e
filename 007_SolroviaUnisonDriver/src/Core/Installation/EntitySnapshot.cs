/*
 * Keeps one list per entity type, keyed by Type and created on first use. Entities can be added,
 * found and removed by predicate, tested by Pk, or listed as Pks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.Core.Installation
{
	internal class EntitySnapshot
	{
		#region registry magic
		private readonly Dictionary<Type, object> _registry = new Dictionary<Type, object>();
		public void AddRange<T>(IEnumerable<T> entities) where T : class, IKey
		{
			GetTypeRegistry<T>().AddRange(entities);
		}

		public T FindAndRemove<T>(Func<T, bool> predicate) where T : class, IKey
		{
			var typeRegistry = GetTypeRegistry<T>();

			// Only the first match is removed, so duplicate entries need one call each.
			var match = typeRegistry.FirstOrDefault(predicate);

			if (match != null)
			{
				typeRegistry.Remove(match);
			}

			return match;
		}

		public bool ContainsEquivalent<T>(T entity) where T : class, IKey
		{
			return GetTypeRegistry<T>().Any(e => e.Pk == entity.Pk);
		}

		public List<int> CurrentKeys<T>() where T : class, IKey
		{
			return GetTypeRegistry<T>().Select(e=>e.Pk).ToList();
		}

		/// <summary>
		/// Lists are stored as object and cast back by type, so each Type key always maps to a List
		/// of that same type.
		/// </summary>
		private List<T> GetTypeRegistry<T>()
		{
			var type = typeof(T);
			
			if (_registry.ContainsKey(type))
				return (List<T>) _registry[type];

			var registry = new List<T>();
			_registry.Add(type, registry);
			return registry;
		}
		#endregion
	}
}
