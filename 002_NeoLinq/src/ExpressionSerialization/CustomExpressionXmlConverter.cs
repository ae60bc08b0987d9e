/*
 * Declares an abstract pair of conversions between LINQ expression trees and XML elements, left to
 * subclasses to implement.
 */
using System.Linq.Expressions;
using System.Xml.Linq;

namespace NeoLinq.ExpressionSerialization
{
    public abstract class CustomExpressionXmlConverter
    {
        public abstract Expression Deserialize(XElement expressionXml);

        public abstract XElement Serialize(Expression expression);
    }
}
