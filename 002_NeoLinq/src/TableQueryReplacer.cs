/*
 * Rewrites a query expression tree so it can be handed to another thread: each constant that holds
 * a table query of the given context is replaced by that table's query-thread expression. Member
 * reads whose owner is a constant or absent, such as captured variables, are evaluated while
 * visiting. Queryable values are inlined and visited in turn, and other values become constants.
 * ReplaceTableConstant must be called first so that Context is set before any node is visited.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace NeoLinq
{
    /// <summary>
    /// Replaces root table instances with async safe expressions
    /// </summary>
    internal class TableQueryReplacer : ExpressionVisitor
    {
        private NeoContext Context { get;set; }

        public Expression ReplaceTableConstant(NeoContext ctx, Expression source)
        {
            Context = ctx;

            return Visit(source);
        }

        protected override Expression VisitConstant(ConstantExpression node)
        {
            if (node.Value is IQueryable query)
            {
                // Only queries the backend reports as table queries are swapped; other queryable
                // constants pass through unchanged.
                if (Context.Backend.IsTableQuery(query))
                {
                    var table = Context.GetTable(query.ElementType as Type);
                    return ((IInternalNeoTable)table).GetQueryThreadTableExpression();
                }
            }

            return base.VisitConstant(node);
        }

        private object GetMemberValue(MemberExpression node)
        {
            // The target is the constant's value, or null for a static member when node.Expression
            // is null; any member kind other than field or property throws ArgumentException.
            return node.Member.MemberType switch
            {
                MemberTypes.Field => (node.Member as FieldInfo).GetValue((node?.Expression as ConstantExpression)?.Value),
                MemberTypes.Property => (node.Member as PropertyInfo).GetValue((node?.Expression as ConstantExpression)?.Value, null),
                _ => throw new ArgumentException($"Unknown member type: {node.Member.MemberType}")
            };
        }

        private bool IsMemberConstantExpression(Expression exp)
        {
            if (exp is MemberExpression member)
            {
                if (member.Member != null)
                {
                    // Accepts fields declared on types whose name starts with "<>c__", and any
                    // property, as long as the owner is a constant or absent.
                    if ((member.Member.DeclaringType.Name.StartsWith("<>c__") && (member.Member.MemberType == MemberTypes.Field)) ||
                         (member.Member.MemberType == MemberTypes.Property))
                    {
                        if (member.Expression == null || member.Expression.NodeType == ExpressionType.Constant)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Extracts queries from member expressions
        /// </summary>
        protected override Expression VisitMember(MemberExpression node)
        {
            if (IsMemberConstantExpression(node))
            {
                var value = GetMemberValue(node);

                if (value is IQueryable query)
                {
                    // Inlines the referenced query's own tree, so table constants inside it are
                    // replaced too; a captured variable holding another NeoQuery becomes that
                    // query's rewritten tree.
                    return Visit(query.Expression);
                }
                else
                {
                    // Freezes the current value, typed as the member was, so the tree no longer
                    // depends on the variable.
                    return Expression.Constant(value, node.Type);
                }
            }

            if (typeof(IQueryable).IsAssignableFrom(node.Type))
            {
                // Visits the owner first; if that turns the owner into a constant, the member
                // becomes evaluable and goes through the first branch.
                var mba = base.VisitMember(node);

                if (IsMemberConstantExpression(mba))
                {
                    return VisitMember((MemberExpression)mba);
                }

                return mba;
            }
            return base.VisitMember(node);
        }

    }
}
