using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Data.Linq;

namespace NeoLinq.Backends
{
	internal class NeoVisitor : ExpressionVisitor
	{
		private DataContext _backend;
		private Type _backendType;
		private Type _contextType;
		private Dictionary<MethodInfo, MethodInfo> _methodMap;
		
		public NeoVisitor(DataContext backend, Type contextType)
		{
			_backend = backend;
			_backendType = backend.GetType();
			_contextType = contextType;
			_methodMap = new Dictionary<MethodInfo,MethodInfo>();
		}

		protected override Expression VisitMethodCall(MethodCallExpression node)
		{
            // Only calls made on an instance of the context type are redirected; others are
            // visited normally.
            if (node.Object == null || node.Object.Type != _contextType)
				return base.VisitMethodCall(node);

			MethodInfo method;
			// Looked up by name, generic arguments and parameter types, so an overload such as the
			// generic table getter finds its own match; cached, including a null result when the
			// backend has no such method.
			if (!_methodMap.TryGetValue(node.Method, out method))
			{
				Type[] genericArguments = node.Method.GetGenericArguments();
				method = _backendType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.Where(m => m.Name == node.Method.Name && m.GetGenericArguments().Length == genericArguments.Length)
					.Select(m => m.IsGenericMethodDefinition ? m.MakeGenericMethod(genericArguments) : m)
					.FirstOrDefault(m => m.GetParameters().Select(p => p.ParameterType).SequenceEqual(node.Method.GetParameters().Select(p => p.ParameterType)));
				_methodMap.Add(node.Method, method);
			}

            if (method != null)
                return Expression.Call(Expression.Constant(_backend), method, node.Arguments);
            else
                return base.VisitMethodCall(node);
		}
	}
}
