/*
 * Provides the IQueryable<T> that NeoLinq queries are built on, plus the RowMapping record for one
 * entity member. A NeoQuery holds a NeoQueryProvider and an expression tree; if it has no
 * expression it is its own root, a constant that wraps itself. Enumeration passes the expression
 * and the provider's CacheMode to the provider, so each enumeration executes again. GetList
 * instead wraps the query in a NeoEntityCollection, which runs it once for data binding.
 */
using System;
using System.Linq;
using System.Collections;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Collections.Generic;

namespace NeoLinq
{
    public class RowMapping<T> where T : class, IContextEntity
    {
        public bool DBGenerated { get; set; }
        public string RowName { get; set; }
        public System.Reflection.MemberInfo MemberInfo {get;set; }
        public Type MemberType { get; set; }
        public Func<T, object> Getter { get; set; }
    }

    /// <summary>
    /// Base class for all queries in NeoLinq
    /// </summary>
    public class NeoQuery<T> : IQueryable<T>, IOrderedQueryable<T>, IListSource, INeoQueryList
    {
        Expression expression;
        public NeoQueryProvider Provider { get; private set; }

        /// <summary>
        /// Constructor for internal use
        /// </summary>
        public NeoQuery(NeoQueryProvider provider)
        {
            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }

            // The expression stays null here; GetExpression later supplies the table root.
            Provider = provider;
        }

        /// <summary>
        /// Constructor for internal use
        /// </summary>
        public NeoQuery(NeoQueryProvider provider, Expression expression)
        {
            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }
            if (expression == null)
            {
                throw new ArgumentNullException("expression");
            }
            // Rejects a tree whose result type cannot be an IQueryable<T>, e.g. an IQueryable<int>
            // expression passed to NeoQuery<string>.
            if (!typeof(IQueryable<T>).IsAssignableFrom(expression.Type))
            {
                throw new ArgumentOutOfRangeException("expression");
            }

            Provider = provider;
            this.expression = expression;
        }

        /// <summary>
        /// Virtual so a derived query can supply a different root constant; by default the root is
        /// this query itself.
        /// </summary>
        internal virtual ConstantExpression GetTableExpression()
        {
            return Expression.Constant(this);
        }
        internal Expression GetExpression()
        {
            // Built on first use and stored, so later calls return the same root node.
            if (expression == null)
            {
                expression = GetTableExpression();
            }

            return expression;
        }
        #region IQueryable members

        Expression IQueryable.Expression
        {
            get { return GetExpression(); }
        }

        Type IQueryable.ElementType
        {
            get { return typeof(T); }
        }

        IQueryProvider IQueryable.Provider
        {
            get { return Provider; }
        }

        #endregion
        #region IEnumerable<T> Members

        public IEnumerator<T> GetEnumerator()
        {
             // Each call executes through the provider; no results are kept in this object.
             return Provider.ExecuteEnumerable<T>(GetExpression(), Provider.CacheMode).GetEnumerator();
        }
        
        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)Provider.Execute(GetExpression(), Provider.CacheMode)).GetEnumerator();
        }

        #endregion

        /// <summary>
        /// converts the underlying expression to c# code
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // True only for a root query whose expression is the constant holding this instance,
            // which prints as Table(full type name); other trees print via Expression.ToString.
            if ((GetExpression().NodeType == ExpressionType.Constant) &&
                (((ConstantExpression)GetExpression()).Value == this))
            {
                var tableType = typeof(T);
                string tableName = tableType != null ? tableType.ToString() : "null";

                return "Table(" + tableName + ")";
            }
            return GetExpression().ToString();
        }

        bool IListSource.ContainsListCollection
        {
            get { return false; }
        }

        IList IListSource.GetList()
        {
            // Deferred: the wrapper runs the query only on its first read.
            return new NeoEntityCollection<T>(this);
        }

        /// <summary> casts the underlying query expression into List object with all the selected(table) objects initialized </summary>
        public IList GetResultAsList()
        {
            // Enumerable.ToList enumerates through GetEnumerator, so the query runs immediately
            // and the returned List<T> does not follow later changes.
            return this.ToList();
        }
    }
}
