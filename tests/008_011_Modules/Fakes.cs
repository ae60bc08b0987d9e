/*
 * Test doubles shared by the module tests. The fake data factory is a remoting proxy for the data
 * context. Each call that returns a DbSet<T> gets the ListDbSet registered through With<T>, or an
 * empty one, and every other call gets a default value. Its nested Nothing proxy supplies
 * do-nothing interface objects the same way. ListDbSet serves LINQ queries from a list, and
 * NullLog discards all log output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Model.Interfaces;

namespace Tests.Modules
{
    /// <summary>An in-memory DbSet over a list (EF6 test double).</summary>
    internal class ListDbSet<T> : DbSet<T>, IQueryable<T> where T : class
    {
        private readonly List<T> _items;
        private readonly IQueryable<T> _query;

        /// <summary>
        /// Items are copied into a new list that the query wraps, so an Add after construction is
        /// visible to later queries.
        /// </summary>
        public ListDbSet(IEnumerable<T> items) => _query = (_items = items.ToList()).AsQueryable();

        public override T Add(T entity)
        {
            _items.Add(entity);
            return entity;
        }

        /// <summary>
        /// These explicit implementations route LINQ operators to the list's LINQ to Objects
        /// provider instead of to DbSet's own members.
        /// </summary>
        Type IQueryable.ElementType => _query.ElementType;
        Expression IQueryable.Expression => _query.Expression;
        IQueryProvider IQueryable.Provider => _query.Provider;
        IEnumerator<T> IEnumerable<T>.GetEnumerator() => _query.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _query.GetEnumerator();
    }

    /// <summary>
    /// An IUnisonDataContext whose DbSet properties serve the entities given; other members do
    /// nothing.
    /// </summary>
    internal class FakeUnisonData : RealProxy, IUnisonDataContextFactory
    {
        private readonly Dictionary<Type, object> _sets = new Dictionary<Type, object>();

        public FakeUnisonData() : base(typeof(IUnisonDataContext)) { }

        /// <summary>
        /// Registering the same entity type again replaces the earlier set.
        /// </summary>
        public FakeUnisonData With<T>(params T[] items) where T : class
        {
            _sets[typeof(T)] = new ListDbSet<T>(items);
            return this;
        }

        /// <summary>
        /// Calls made through the returned transparent proxy all land in Invoke.
        /// </summary>
        public IUnisonDataContext NewContext() => (IUnisonDataContext)GetTransparentProxy();

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            object result = null;
            // Only the return type decides the answer; the arguments and the method name are
            // ignored.
            if (returnType.IsGenericType && returnType.GetGenericTypeDefinition() == typeof(DbSet<>))
            {
                var entity = returnType.GetGenericArguments()[0];
                if (!_sets.TryGetValue(entity, out result))
                {
                    // An unregistered set becomes an empty ListDbSet built from a zero-length
                    // array of the entity type, so queries on it find nothing instead of failing.
                    result = Activator.CreateInstance(typeof(ListDbSet<>).MakeGenericType(entity), Array.CreateInstance(entity, 0));
                }
            }
            else
            {
                result = Default(returnType);
            }

            // The result goes back with no out arguments.
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }

        /// <summary>A value type's default, or for an interface (e.g. a transaction) one doing nothing.</summary>
        internal static object Default(Type type) =>
            type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type)
            : type.IsInterface ? new Nothing(type).GetTransparentProxy()
            : null;

        private class Nothing : RealProxy
        {
            public Nothing(Type type) : base(type) { }

            /// <summary>
            /// Answers every call with Default of its return type, so nested interfaces also yield
            /// do-nothing proxies. Void is excluded from the value-type branch, so void methods get
            /// null.
            /// </summary>
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                return new ReturnMessage(Default(((MethodInfo)call.MethodBase).ReturnType), null, 0, call.LogicalCallContext, call);
            }
        }
    }

    /// <summary>
    /// Every channel request returns this same instance, and every log method ignores its input.
    /// </summary>
    internal class NullLog : IDriverLogger, ILogChannel
    {
        public ILogChannel GetChannel(string title) => this;
        public void Debug(string message) { }
        public void Debug(string message, Exception exception) { }
        public void Debug(string format, params object[] items) { }
        public void Info(string message) { }
        public void Info(string message, Exception exception) { }
        public void Info(string format, params object[] items) { }
        public void Warning(string message) { }
        public void Warning(string message, Exception exception) { }
        public void Warning(string format, params object[] items) { }
        public void Error(string message) { }
        public void Error(string message, Exception exception) { }
        public void Error(string format, params object[] items) { }
    }
}
