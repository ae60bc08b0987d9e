/*
 * Keeps a per-thread stack of contexts for nested transaction scopes. Creating a scope pushes its
 * context, which may be null, and registers a non-null context as the thread's entity context;
 * Dispose pops the top entry and unregisters it. GetCurrentTransactionContext returns the
 * innermost context. Subclasses supply the actual commit and cleanup through HandleComplete and
 * HandleDispose.
 */
using System;
using System.Collections.Generic;

namespace NeoLinq
{
    public abstract class NeoTransactionScope : IDisposable
    {
        /// <summary>
        /// ThreadStatic gives each thread its own stack, so scopes must be disposed on the thread
        /// that created them.
        /// </summary>
        [ThreadStatic]
        private static Stack<NeoContext> _Contexts; 
        
        internal NeoTransactionScope(NeoContext ctx)
        {
            if (_Contexts == null)
            {
                _Contexts = new Stack<NeoContext>();
            }
            
            _Contexts.Push(ctx);

            if (ctx != null)
            {
                ContextEntity.SetThreadContext(ctx);
            }
        }

        protected abstract void HandleComplete();

        protected abstract void HandleDispose();

        protected bool Completed
        {
            get;
            set;
        }

        protected bool Disposed
        {
            get;
            set;
        }

        public void Complete()
        {
            if (Disposed) throw new ObjectDisposedException("NeoTransactionScope");
            // Completed is set only after HandleComplete returns, so a throwing HandleComplete
            // leaves the scope uncompleted.
            if (Completed) throw new InvalidOperationException("Already completed");

            HandleComplete();
            Completed = true;
        }

        public static NeoContext GetCurrentTransactionContext()
        {
            if (_Contexts != null && _Contexts.Count > 0)
                return _Contexts.Peek();

            return null;
        }

        public void Dispose()
        {
            if (Disposed) return;
            // Pops the top entry rather than searching for this scope's context, so nested scopes
            // must be disposed in reverse order of creation.
            var ctx = _Contexts.Pop();
            if (ctx != null)
            {
                ContextEntity.RemoveThreadContext(ctx);
            }

            Disposed = true;

            HandleDispose();
        }
    }
}
