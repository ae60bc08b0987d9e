using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Solrovia.Unison.Common
{
    /// <summary>
    /// Provides extension methods to make it simpler to deal with linq lambda expressions which resolve to PropertyInfo
    /// </summary>
    public static class PropertyHelper
    {
        /// <summary>
        /// Deduces the <see cref="PropertyInfo"/> for a given lamba expression 
        /// </summary>
        /// <param name="targetStatus">lamba expression eg. x=>x.Property</param>
        /// <returns>The property represented by the lambda expression</returns>
        public static PropertyInfo FindProperty<T>(Expression<Func<T, Object>> targetStatus)
        {
            // The cast picks the non-generic overload instead of recursing into this one.
            return FindProperty((LambdaExpression)targetStatus);
        }

        /// <summary>
        /// Deduces the <see cref="PropertyInfo"/> for a given lamba expression 
        /// </summary>
        /// <param name="lambdaExpression">lamba expression eg. x=>x.Property</param>
        /// <returns>The property represented by the lambda expression</returns>
        public static PropertyInfo FindProperty(this LambdaExpression lambdaExpression)
        {
            PropertyInfo result = FindMemberInfo(lambdaExpression) as PropertyInfo;
            if (result == null)
                throw new Exception(String.Format("Couldn't find a property for specified lambdaExpression={0}", lambdaExpression));

            return result;
        }

        /// <summary>
        /// Determines the <see cref="MemberInfo"/> for the member represented by the lambda expression
        /// </summary>
        /// <param name="lambdaExpression">lamba expression eg. x=>x.Property</param>
        /// <returns>The member information represented by the lambda expression</returns>
        public static MemberInfo FindMemberInfo(LambdaExpression lambdaExpression)
        {
            // Walks inward from the lambda: the lambda gives its body, and Convert nodes are
            // stripped, e.g. the boxing in x => (Object)x.Id, until a member access is found.
            Expression expressionFromTCtoTM = lambdaExpression;
            bool exit = false;
            while (!exit)
            {
                switch (expressionFromTCtoTM.NodeType)
                {
                    case ExpressionType.Convert:
                        UnaryExpression unaryExpression = (UnaryExpression)expressionFromTCtoTM;
                        expressionFromTCtoTM = unaryExpression.Operand;
                        break;

                    case ExpressionType.Lambda:
                        expressionFromTCtoTM = ((LambdaExpression)expressionFromTCtoTM).Body;
                        break;

                    case ExpressionType.MemberAccess:
                        MemberExpression memberExpression = (MemberExpression)expressionFromTCtoTM;

                        // Only x.Prop or ((Base)x).Prop are accepted; a chain such as x.A.B is
                        // rejected.
                        if (memberExpression.Expression.NodeType != ExpressionType.Parameter &&
                            memberExpression.Expression.NodeType != ExpressionType.Convert)
                        {
                            throw new ArgumentException(
                                string.Format(
                                    "Expression '{0}' must resolve to top-level member and not any child object's properties. Use a custom resolver on the child type or the AfterMap option instead.",
                                    lambdaExpression),
                                "lambdaExpression");
                        }

                        // This may be a field as well as a property; FindProperty is what turns a
                        // non-property into an exception.
                        return memberExpression.Member;
                    default:
                        exit = true;
                        break;
                }
            }

            // Reached for any other node, such as a method call or a constant.
            throw new Exception("Custom configuration for members is only supported for top-level individual members on a type.");
        }

        /// <summary>
        /// Determines whether or not a given property is equivalent to <paramref name="pInfoB"/>
        /// </summary>
        /// <param name="pInfoA">Property to check equivalency of</param>
        /// <param name="pInfoB">Property to check equivalency against</param>
        /// <returns>Whether or not the properties refer to the same property</returns>
        public static bool IsEquivalent(this PropertyInfo pInfoA, PropertyInfo pInfoB)
        {
            // Two nulls count as equivalent.
            if (pInfoA == null) return pInfoB == null;
            if (pInfoB == null) return false;
            if (pInfoA.Name != pInfoB.Name) return false;
            if (pInfoA.PropertyType != pInfoB.PropertyType) return false;

            if(pInfoA.DeclaringType == null || pInfoB.DeclaringType == null)
                return pInfoA.DeclaringType == pInfoB.DeclaringType;

            // The declaring types may be related in either direction, so a base and a derived
            // declaration match, while unrelated types whose property has the same name and type
            // do not.
            return pInfoA.DeclaringType.IsAssignableFrom(pInfoB.DeclaringType) || pInfoB.DeclaringType.IsAssignableFrom(pInfoA.DeclaringType);
        }

        /// <summary>
        /// Returns the fully qualified name of a property
        /// </summary>
        /// <param name="pInfo">The property to return the name for</param>
        /// <returns>The fully qualified name</returns>
        public static string FullName(this PropertyInfo pInfo)
        {
            // Uses the short type name without a namespace, e.g. "Door.Name", so equal names in
            // different namespaces collide.
            return String.Format("{0}.{1}", pInfo.DeclaringType.Name, pInfo.Name);
        }

        /// <summary>
        /// Returns the root-most <see cref="PropertyInfo"/> instance. This method may be used to get a property instance to use as
        /// a key into a dictionary or array.
        /// </summary>
        /// <remarks>
        /// This is necesary because derived classes have their own instance of the PropertyInfo and so need to be resolved to a base class instance in order to work with the base class/interface
        /// </remarks>
        /// <param name="pInfo">A PropertyInfo instance</param>
        /// <example>
        /// The following example results in the (object ref) v2 referring to the same instance as the (object ref) v1.
        /// 
        /// public class NodeType  { public String Name { get; set; } }
        /// public class Entry { public String Name { get; set; } }
        /// 
        /// PropertyInfo v1 = typeof(NodeType).GetProperty("Name");
        /// PropertyInfo v2 = typeof(Entry).GetProperty("Name");
        /// 
        /// v1 = v2.ToBasePropertyInfo();
        /// </example>
        public static PropertyInfo ToBasePropertyInfo(this PropertyInfo pInfo)
        {
            // The lookup by name on the declaring type gives the instance reflected from that
            // type, so the same property reached through different derived types resolves alike.
            return pInfo.DeclaringType.GetProperty(pInfo.Name);
        }
    }
}
