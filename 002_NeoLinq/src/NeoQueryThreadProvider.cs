using System;
using System.Linq;
using System.Threading.Tasks;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;

namespace NeoLinq
{
    // Called for asynchronous query
    // passing WorkItem information to the query processor thread
    internal class QueryThreadWorkItem
    {
        public Expression Query { get; set; }
        public Guid WorkId { get; set; }
        public QueryThreadMode Mode { get; set; }

        public TaskCompletionSource<object> TaskSource { get; set; }
        /// <summary>
        /// Reflects only the task state, so it turns true once the cancel token fires, even before
        /// the query thread picks the item up.
        /// </summary>
        public bool IsCanceled => TaskSource.Task.IsCanceled;

        public QueryThreadWorkItem(QueryThreadMode mode, Guid? workId, CancellationToken cancelToken)
        {
            // Created here so cancellation can complete the task before any result arrives;
            // SetResult later would then throw on an already canceled task.
            TaskSource = new TaskCompletionSource<object>();
            Mode = mode;
            // Without a work id the item carries Guid.Empty, which the doc comments describe as
            // "always call the query".
            WorkId = workId ?? Guid.Empty;

            // The default token can never be canceled, so registering on it would only add an
            // unused callback.
            if (cancelToken != default)
            {
                // TrySetCanceled rather than SetCanceled, so a token firing after the result is
                // set does not throw.
                CancellationTokenRegistration registration = cancelToken.Register(() => TaskSource.TrySetCanceled());
                // The registration is released once the task completes, so a long-lived token
                // does not keep callbacks and work items alive.
                TaskSource.Task.ContinueWith(_ => registration.Dispose(), TaskContinuationOptions.ExecuteSynchronously);
            }
        }

        virtual public void SetResult(object rawResult)
        {
            TaskSource.SetResult(rawResult);
        }
    }

    internal class QueryThreadEnumerableWorkItem<T> : QueryThreadWorkItem
    {
        public QueryThreadEnumerableWorkItem(QueryThreadMode mode, Guid? workId, CancellationToken cancelToken) : base(mode, workId, cancelToken)
        {
        }

        /// <summary>
        /// Materializes the sequence on the query thread, so the awaiting caller never enumerates
        /// against the backend from its own thread.
        /// </summary>
        public override void SetResult(object rawResult)
        {
            base.SetResult(((System.Collections.Generic.IEnumerable<T>)rawResult).ToList());
        }
    }

    /// <summary>
    /// Provider whose execute calls only queue the expression to the context's query thread and
    /// return placeholder values; the real result arrives through WorkItem.
    /// </summary>
    internal class NeoQueryThreadProvider : NeoQueryProvider
    {
        public QueryThreadWorkItem WorkItem { get; set; }

        /// <summary>
        /// don't call the query immediately instead add a new item to the worker thread queue
        /// </summary>
        protected override S Execute<S>(Expression expression)
        {
            // The returned default is never the result; callers must await WorkItem.TaskSource
            // instead.
            Context.RunAsyncQuery(expression, WorkItem);

            return default;
        }

        public override object Execute(Expression expression, QueryCacheMode refresh)
        {
            Context.RunAsyncQuery(expression, WorkItem);

            return null;
        }

        public override IEnumerable<T> ExecuteEnumerable<T>(Expression expression, QueryCacheMode refresh)
        {
            Context.RunAsyncQuery(expression, WorkItem);

            // An empty list keeps callers such as ToList from failing while the real rows are
            // produced asynchronously.
            return new System.Collections.Generic.List<T>();
        }

        public NeoQueryThreadProvider(NeoContext ctx) :base(ctx)
        {
        }
    }

    /// <summary>
    /// extensions that utilize the query processor thread
    /// </summary>
    public static class QueryThreadExtensions
    {
        /// <summary>
        /// Returns a query with the root table query converted for query processor thread transportation
        /// </summary>
        static NeoQuery<T> ExecuteAsyncHelper<T>(IQueryable<T> source, QueryThreadWorkItem workItem, out NeoContext ctx, out QueryCacheMode refresh)
        {
            // Only NeoLinq queries carry a context and provider that can be rerouted to the query
            // thread.
            if (!(source is NeoQuery<T> neoSource))
            {
                throw new ArgumentException($"source is not a NeoLinq<{typeof(T)}> query");
            }

            ctx = neoSource.Provider.Context;
            // The cache mode is captured here so the result is later handled with the same mode
            // the caller's provider had.
            refresh = neoSource.Provider.CacheMode;

            NeoQueryThreadProvider neoQueryProvider = new NeoQueryThreadProvider((neoSource.Provider as NeoQueryProvider).Context)
            {
                WorkItem = workItem,
                CacheMode = refresh
            };

            TableQueryReplacer queryReplacer = new TableQueryReplacer();
            // Root table constants are swapped for query-thread expressions and captured
            // sub-queries are inlined before the expression leaves this thread.
            Expression query = queryReplacer.ReplaceTableConstant(neoSource.Provider.Context, neoSource.GetExpression());

            return new NeoQuery<T>(neoQueryProvider, query);
        }

        // NOTE these are not calling the actual ext methods so they act as a query not a base query and we can control when to call toList()

        /// <summary>Execute the queryable object in the query processor thread asynchronously</summary>
        /// /// <typeparam name="TSource" > The type of source element.</typeparam>
        /// <typeparam name="TResult" > The type of the result.</typeparam>
        /// <param name="source" > The data source to query.</param>
        /// <param name="executeFunction" > The function used tpo call the specific query execution on the queryable object</param> 
        /// <param name="cancelToken" > Cancellation token to cancel this query.</param>
        /// <param name="workMode">The query processor thread operating mode for this query</param>
        /// <param name="workId">Query processor thread internal work item identifier, if not set the query is always called</param>
        /// <return>The query result.</return>
        public static async Task<TResult> ExecuteAsync<TSource, TResult>(this IQueryable<TSource> source, Func<IQueryable<TSource>, TResult> executeFunction, CancellationToken cancelToken = default, QueryThreadMode workMode = QueryThreadMode.Normal, Guid? workId = null)
        {
            // Non-NeoLinq sources run synchronously on the calling thread with no cancellation
            // check.
            if (source is not NeoQuery<TSource>)
            {
                return executeFunction(source);
            }

            QueryThreadWorkItem workItem = new QueryThreadWorkItem(workMode, workId, cancelToken);
            NeoQuery<TSource> neoQueryThread = ExecuteAsyncHelper(source, workItem, out NeoContext ctx, out QueryCacheMode refresh);

            // The returned value is a placeholder from NeoQueryThreadProvider; this call only
            // enqueues the work item.
            executeFunction(neoQueryThread);

            // Throws TaskCanceledException here if the token fired before a result was set.
            object rawResult = await workItem.TaskSource.Task;

            // Covers a token canceled after the result was already set, when the await above
            // completes normally.
            cancelToken.ThrowIfCancellationRequested();

            // A result produced after the context was disposed is reported as cancellation instead
            // of being handed to a dead context.
            if (ctx.Disposed)
            {
                throw new OperationCanceledException("Context disposed", cancelToken);
            }

            return (TResult)ctx.HandleExecuteResult(rawResult, refresh);
        }

        /// <summary>Execute the queryable object in the query processor thread asynchronously</summary>
        /// <typeparam name="TSource" > The type of source element.</typeparam>
        /// <param name="source" > The data source to query.</param>
        /// <param name="cancelToken" > Cancellation token to cancel this query.</param>
        /// <param name="workMode">The query processor thread operating mode for this query</param>
        /// <param name="workId">Query processor thread internal work item identifier, if not set the query is always called</param>
        /// <return > System.Collections.Generic.IEnumerable<TSource> that contains elements from the input sequence.</return>
        public static async Task<System.Collections.Generic.IEnumerable<TSource>> ExecuteAsync<TSource>(this IQueryable<TSource> source, CancellationToken cancelToken = default, QueryThreadMode workMode = QueryThreadMode.Normal, Guid? workId = null)
        {
            if (source is not NeoQuery<TSource>)
            {
                return source.ToList();
            }

            QueryThreadEnumerableWorkItem<TSource> workItem = new QueryThreadEnumerableWorkItem<TSource>(workMode, workId, cancelToken);
            NeoQuery<TSource> neoQueryThread = ExecuteAsyncHelper(source, workItem, out NeoContext ctx, out QueryCacheMode refresh);
            
            // Forces enumeration so ExecuteEnumerable queues the work item; the empty list it
            // yields is discarded.
            neoQueryThread.ToList();

            object rawResult = await workItem.TaskSource.Task;

            cancelToken.ThrowIfCancellationRequested();

            if (ctx.Disposed)
            {
                throw new OperationCanceledException("Context disposed", cancelToken);
            }

            // The raw result is already a List<TSource> built by
            // QueryThreadEnumerableWorkItem.SetResult.
            return ctx.GetCachedEnumerable<TSource>((System.Collections.Generic.IEnumerable<TSource>)rawResult, refresh);
        }
    }

}
