/*
 * Keeps at most one shared object per type in a thread-safe cache. Objects are created on first
 * request by an optional factory or by the type's parameterless constructor, and are disposed and
 * dropped together when Dispose is called.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace WELNETEC.Support
{
	public static class Singleton
	{
		static readonly ConcurrentDictionary<Type, object> Cache = new ConcurrentDictionary<Type, object>();

		/// <summary>
		/// Only reads the cache and never creates: an uncached type yields null, or the default
		/// value for value types.
		/// </summary>
		public static T GetInstance<T>()
		{
			object result;
			if (Cache.TryGetValue(typeof(T), out result))
				return (T)result;
			return default(T);
		}

		private static T CreateIsntance<T>(Func<T> instanceFactory) where T : class
		{
			if (instanceFactory != null)
				return instanceFactory();

			// If we are not mocked by injecting a factory
			// then we will create an instance
			return Activator.CreateInstance<T>();
		}

		public static T GetOrSetInstance<T>(Func<T> instanceFactory = null) where T : class
		{
			// Under concurrent first calls the factory may run more than once, but only one result
			// is stored and returned to all callers.
			return (T)Cache.GetOrAdd(typeof(T), t => CreateIsntance<T>(instanceFactory));
		}

		internal static T ForceSetInstanceForTesting<T>(Func<T> instanceFactory) where T : class
		{
			// Unlike GetOrSetInstance, this replaces any object already cached for the type.
			return (T)Cache.AddOrUpdate(typeof(T), t => CreateIsntance<T>(instanceFactory), (t, o) => CreateIsntance<T>(instanceFactory));
		}

		public static bool Exists<T>()
		{
			return Cache.ContainsKey(typeof(T));
		}

		public static bool Contains<T>(T instance)
		{
			return Cache.Values.Contains(instance);
		}

		/// <summary>
		/// Disposes every cached object that implements IDisposable, then empties the cache, so
		/// later GetOrSetInstance calls build new objects.
		/// </summary>
		public static void Dispose()
		{
			foreach (KeyValuePair<Type, object> cached in Cache.Reverse())
			{
				IDisposable disposable = cached.Value as IDisposable;
				if (disposable != null)
					disposable.Dispose();
			}
            Cache.Clear();
		}
	}
}
