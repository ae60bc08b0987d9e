using System;
using System.Collections.Generic;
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
		private Dictionary<string, MethodInfo> _methodMap;
		
		public NeoVisitor(DataContext backend, Type contextType)
		{
			_backend = backend;
			_backendType = backend.GetType();
			_contextType = contextType;
			_methodMap = new Dictionary<string,MethodInfo>();
		}

		protected override Expression VisitMethodCall(MethodCallExpression node)
		{
            // Only calls made on an instance of the context type are redirected; others are
            // visited normally.
            if (node.Object == null || node.Object.Type != _contextType)
				return base.VisitMethodCall(node);

			MethodInfo method;
			// Looked up by name only and cached, including a null result when the backend has no
			// such method.
			if (!_methodMap.TryGetValue(node.Method.Name, out method))
			{
				method = _backendType.GetMethod(node.Method.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				_methodMap.Add(node.Method.Name, method);
			}

            if (method != null)
                return Expression.Call(Expression.Constant(_backend), method, node.Arguments);
            else
                return base.VisitMethodCall(node);
		}
	}
}
