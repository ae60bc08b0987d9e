/*
 * Rebuilds a LINQ expression tree from its XML form and runs it through the context's query
 * provider. DeserializeScalarQuery gives the root element to a new Reader and executes whatever
 * expression comes back. Reader.Read handles one element per call and recurses into the children
 * of that element. It resolves type names by reflection. Within one Reader, parameters are shared
 * by name, so a lambda body finds the same ParameterExpression objects that the lambda declares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Xml.Linq;

namespace NeoLinq.ExpressionSerialization
{
	/// <summary>
	/// Reads a query sent as XML and runs it on a context. Elements: Table(Type), Constant(Type,
	/// Null, text), Parameter(Name, Type), Lambda(Parameters, Body), Member(Name, Type of the
	/// declaring type, optional child), Call(Type, Method, GenericArguments separated by ';',
	/// optional Object, Arguments), Unary(NodeType, Type, child), Binary(NodeType, two children).
	/// Types are assembly-qualified or full names.
	/// </summary>
	public static class QuerySerializer
	{
		public static object DeserializeScalarQuery(NeoContext context, XElement xml)
		{
			// A Query root is unwrapped to its first child, and any other root is read as the
			// expression itself. Creating a Reader for each call keeps the parameter dictionary
			// from carrying names over from one query to the next.
			Expression query = new Reader(context).Read(xml.Name.LocalName == "Query" ? xml.Elements().First() : xml);
			return ((IQueryProvider)context.Provider).Execute(query);
		}

		class Reader
		{
			readonly NeoContext _context;
			readonly Dictionary<string, ParameterExpression> _parameters = new Dictionary<string, ParameterExpression>();

			public Reader(NeoContext context)
			{
				_context = context;
			}

			static System.Type GetType(string name)
			{
				// Type.GetType finds assembly-qualified names, and full names only in the calling
				// assembly or the core library. Any other full name falls through to a search of
				// all loaded assemblies, where the first match wins. An assembly that is not yet
				// loaded is never searched.
				System.Type type = System.Type.GetType(name);
				if (type == null)
					type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
				if (type == null)
					throw new ArgumentException("Unknown type " + name);
				return type;
			}

			public Expression Read(XElement e)
			{
				switch (e.Name.LocalName)
				{
					case "Table":
						// The query starts from the same root constant expression that the table
						// itself hands out. The cast throws if GetTable returns an object that
						// does not implement IInternalNeoTable.
						return ((IInternalNeoTable)_context.GetTable(GetType((string)e.Attribute("Type")))).GetTableExpression();
					case "Constant":
						{
							System.Type type = GetType((string)e.Attribute("Type"));
							if ((bool?)e.Attribute("Null") == true)
								return Expression.Constant(null, type);
							// A nullable type is parsed as its underlying type. For example, Type
							// System.Nullable`1[System.Int32] with the text 42 parses 42 as Int32,
							// and the constant is then typed int?. Enums and Guid have their own
							// parsers because Convert.ChangeType handles neither of them. The
							// invariant culture keeps decimals and dates independent of the server
							// locale.
							System.Type valueType = Nullable.GetUnderlyingType(type) ?? type;
							object value = valueType.IsEnum ? Enum.Parse(valueType, e.Value)
								: valueType == typeof(Guid) ? Guid.Parse(e.Value)
								: Convert.ChangeType(e.Value, valueType, System.Globalization.CultureInfo.InvariantCulture);
							return Expression.Constant(value, type);
						}
					case "Parameter":
						{
							string name = (string)e.Attribute("Name");
							if (!_parameters.TryGetValue(name, out ParameterExpression p))
							{
								p = Expression.Parameter(GetType((string)e.Attribute("Type")), name);
								_parameters.Add(name, p);
							}
							return p;
						}
					case "Lambda":
						{
							var parameters = e.Element(e.Name.Namespace + "Parameters").Elements().Select(p => (ParameterExpression)Read(p)).ToList();
							return Expression.Lambda(Read(e.Element(e.Name.Namespace + "Body").Elements().First()), parameters);
						}
					case "Member":
						{
							XElement target = e.Elements().FirstOrDefault();
							System.Type declaring = GetType((string)e.Attribute("Type"));
							MemberInfo member = declaring.GetMember((string)e.Attribute("Name"), BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).First();
							return Expression.MakeMemberAccess(target == null ? null : Read(target), member);
						}
					case "Call":
						{
							System.Type declaring = GetType((string)e.Attribute("Type"));
							XElement obj = e.Element(e.Name.Namespace + "Object");
							var arguments = e.Element(e.Name.Namespace + "Arguments")?.Elements().Select(Read).ToList() ?? new List<Expression>();
							string generic = (string)e.Attribute("GenericArguments");
							System.Type[] genericArguments = string.IsNullOrEmpty(generic) ? System.Type.EmptyTypes : generic.Split(';').Select(GetType).ToArray();
							// Candidates are narrowed by name, parameter count and generic arity,
							// then closed over the listed generic arguments. The first method
							// whose parameters each accept the type of the matching argument is
							// chosen; for a Quote argument, the operand's type is also accepted.
							// MakeGenericMethod throws if the listed types break a constraint, and
							// First throws when no method fits.
							MethodInfo method = declaring.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
								.Where(m => m.Name == (string)e.Attribute("Method") && m.GetParameters().Length == arguments.Count && m.GetGenericArguments().Length == genericArguments.Length)
								.Select(m => m.IsGenericMethodDefinition ? m.MakeGenericMethod(genericArguments) : m)
								.First(m => m.GetParameters().Zip(arguments, (p, a) => p.ParameterType.IsAssignableFrom(a.Type) || (a.NodeType == ExpressionType.Quote && p.ParameterType.IsAssignableFrom(((UnaryExpression)a).Operand.Type))).All(ok => ok));
							return Expression.Call(obj == null ? null : Read(obj.Elements().First()), method, arguments);
						}
					case "Unary":
						{
							var nodeType = (ExpressionType)Enum.Parse(typeof(ExpressionType), (string)e.Attribute("NodeType"));
							Expression operand = Read(e.Elements().First());
							// Quote has its own factory because it takes no result type. Other
							// unary nodes use the Type attribute when it is present, for example a
							// Convert to System.Int64, and otherwise the type of the operand.
							if (nodeType == ExpressionType.Quote)
								return Expression.Quote(operand);
							string type = (string)e.Attribute("Type");
							return Expression.MakeUnary(nodeType, operand, type == null ? operand.Type : GetType(type));
						}
					case "Binary":
						{
							var nodeType = (ExpressionType)Enum.Parse(typeof(ExpressionType), (string)e.Attribute("NodeType"));
							var operands = e.Elements().Select(Read).ToList();
							// Only the first two child elements are used. With fewer than two, the
							// list index throws ArgumentOutOfRangeException.
							return Expression.MakeBinary(nodeType, operands[0], operands[1]);
						}
					default:
						throw new NotSupportedException("Unknown query element " + e.Name.LocalName);
				}
			}
		}
	}
}
