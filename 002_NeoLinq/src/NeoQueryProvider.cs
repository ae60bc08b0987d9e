/*
 * Query provider behind a NeoContext. CreateQuery wraps an expression in a NeoQuery of the right
 * element type. Every Execute path ends in the context's ExecuteBackend or
 * ExecuteEnumerableBackend, together with a cache mode. The mode set at construction, WithCache by
 * default, applies to the IQueryProvider calls. The public overloads take a mode for each call
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace NeoLinq
{
	/// <summary>
	/// Query provider of a NeoContext: builds NeoQuery objects and runs their expressions through
	/// the context's backend and entity cache.
	/// </summary>
	public class NeoQueryProvider : IQueryProvider
	{
		public NeoQueryProvider(NeoContext context)
			: this(context, QueryCacheMode.WithCache)
		{
		}

		public NeoQueryProvider(NeoContext context, QueryCacheMode cacheMode)
		{
			Context = context;
			CacheMode = cacheMode;
		}

		public NeoContext Context { get; private set; }

		public QueryCacheMode CacheMode { get; set; }

		IQueryable<TElement> IQueryProvider.CreateQuery<TElement>(Expression expression)
		{
			return new NeoQuery<TElement>(this, expression);
		}

		IQueryable IQueryProvider.CreateQuery(Expression expression)
		{
			Type elementType = GetElementType(expression.Type);
			// The untyped path cannot name NeoQuery<T> in code, so it builds the closed type by
			// reflection from the element type and passes the provider and the expression to its
			// constructor.
			return (IQueryable)Activator.CreateInstance(typeof(NeoQuery<>).MakeGenericType(elementType), this, expression);
		}

		TResult IQueryProvider.Execute<TResult>(Expression expression)
		{
			return Execute<TResult>(expression);
		}

		object IQueryProvider.Execute(Expression expression)
		{
			return Execute(expression, CacheMode);
		}

		protected virtual S Execute<S>(Expression expression)
		{
			return (S)Context.ExecuteBackend(expression, CacheMode);
		}

		public virtual object Execute(Expression expression, QueryCacheMode refresh)
		{
			return Context.ExecuteBackend(expression, refresh);
		}

		public virtual IEnumerable<T> ExecuteEnumerable<T>(Expression expression, QueryCacheMode refresh)
		{
			return Context.ExecuteEnumerableBackend<T>(expression, refresh);
		}

		static Type GetElementType(Type sequenceType)
		{
			// For IQueryable<Customer>, the interface search finds IEnumerable<Customer> and
			// yields Customer. A type with no IEnumerable<> interface is returned as it is.
			Type enumerable = sequenceType.IsGenericType && sequenceType.GetGenericTypeDefinition() == typeof(IEnumerable<>)
				? sequenceType
				: sequenceType.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
			return enumerable == null ? sequenceType : enumerable.GetGenericArguments()[0];
		}
	}
}
