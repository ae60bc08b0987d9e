using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
    public static class QueryExtensions
    {
        public static Folder CreateFolder<T>(this DatastoreTable<T> pTable, Guid ViewID) where T : class, IContextEntity, IDatastoreEntity, IFolderObject
        {
            // The folder is only constructed, not saved; its ObjectType is taken from the table
            // name.
            Folder newFolder = new Folder { ObjectType = pTable.TableName, ViewID = ViewID };

            return newFolder;
        }

        public static IQueryable<T> Or<T>(this IQueryable<T> pQuery, IEnumerable<Expression<Func<T, bool>>> pExpressions) where T : class, IDatabaseEntity
        {
            return pQuery.Where(GlobalTools.BuildOrPredicate<T>(pExpressions));
        }

        public static IQueryable<T> And<T>(this IQueryable<T> pQuery, IEnumerable<Expression<Func<T, bool>>> pExpressions) where T : class, IDatabaseEntity
        {
            return pQuery.Where(GlobalTools.BuildAndPredicate(pExpressions));
        }

        /// <summary>
        /// Filters a sequence of values based on whether the value exists in a set of inputted values.
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <param name="pQuery"></param>
        /// <param name="keySelector"></param>
        /// <param name="pValues"></param>
        /// <returns></returns>
        public static IQueryable<T> InList<T,TKey>(this IQueryable<T> pQuery, Expression<Func<T, TKey>> keySelector, IEnumerable<TKey> pValues) where T : class, IDatabaseEntity
        {
            //Build expression list
            Expression? predicate = null;

            Expression predicateToUse = null;

            // Each value adds one equality test joined by Or, so the predicate grows with the
            // list. An empty list matches no rows.
            foreach (TKey pValue in pValues)
            { 
                predicateToUse = Expression.Equal(keySelector.Body, Expression.Constant(pValue)); ;

                if (predicate == null)
                {
                    predicate = predicateToUse;
                }
                else
                {
                    predicate = Expression.Or(predicate, predicateToUse);
                }
            }

            if (predicate != null)
            {
            return pQuery.Where(Expression.Lambda<Func<T, bool>>(predicate, keySelector.Parameters));
            }
            else
            {
                // No values means nothing can match, so no row comes back.
                return pQuery.Where(o => false);
            }

        }

        public static IQueryable<T> In<T, TKey>(this IQueryable<T> pQuery, Expression<Func<T, TKey>> keySelector, params TKey[] pValues) where T : class, IDatabaseEntity
        {
            return pQuery.InList<T, TKey>(keySelector, pValues );
        }

        /// <summary>
        /// Filters a sequence of values based on whether the value does not exisit in a set of inputted values.
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <param name="pQuery"></param>
        /// <param name="keySelector"></param>
        /// <param name="pValues"></param>
        /// <returns></returns>
        public static IQueryable<T> NotInList<T,TKey>(this IQueryable<T> pQuery, Expression<Func<T, TKey>> keySelector, IEnumerable<TKey> pValues) where T : class, IDatabaseEntity
        {
            //Build expression list
            Expression? predicate = null;

            Expression predicateToUse = null;

            // Each value adds one inequality test joined by And. An empty list leaves the query
            // unfiltered, which matches the expected result of excluding nothing.
            foreach (TKey pValue in pValues)
            {
                predicateToUse = Expression.NotEqual(keySelector.Body, Expression.Constant(pValue)); ;

                if (predicate == null)
                {
                    predicate = predicateToUse;
                }
                else
                {
                    predicate = Expression.And(predicate, predicateToUse);
                }
            }

            if (predicate != null)
            {
                return pQuery.Where(Expression.Lambda<Func<T, bool>>(predicate, keySelector.Parameters));
            }
            else
            {
                return pQuery;
            }

        }

        public static IQueryable<T> NotIn<T, TKey>(this IQueryable<T> pQuery, Expression<Func<T, TKey>> keySelector, params TKey[] pValues) where T : class, IDatabaseEntity
        {
            return pQuery.NotInList<T, TKey>(keySelector, pValues);
        }

        /// <summary>
        /// When creating a dictionary it checks for existence and throws an exception if already exists.  This checks adds but won't throw an error if already there it'll just overwrite.
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TElement"></typeparam>
        /// <param name="source"></param>
        /// <param name="keySelector"></param>
        /// <param name="elementSelector"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static Dictionary<TKey, TElement> ToSafeDictionary<TSource, TKey, TElement>(
            this IEnumerable<TSource> source,  Func<TSource, TKey> keySelector, Func<TSource, TElement> elementSelector
        ) where TKey : notnull
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            if (keySelector == null)
                throw new ArgumentNullException(nameof(keySelector));
            if (elementSelector == null)
                throw new ArgumentNullException(nameof(elementSelector));
            
            var dictionary = new Dictionary<TKey, TElement>();
            // A later item with the same key replaces the earlier value, so the last occurrence
            // wins.
            foreach (var s in source)
            {
                dictionary[keySelector(s)] = elementSelector(s);
            }
            return dictionary;
        }


        /// <summary>
        /// Groups elements under their key in source order; repeated elements stay in the list.
        /// </summary>
        public static Dictionary<TKey, List<TElement>> ToDictionaryList<TSource, TKey, TElement>(
            this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TSource, TElement> elementSelector
        ) where TKey : notnull
        {
            var dictionary = new Dictionary<TKey, List<TElement>>();
            foreach (var s in source)
            {
                TKey singleKey = keySelector(s);
                TElement singleElement = elementSelector(s);
                List<TElement>? innerList = null;
                if (!dictionary.TryGetValue(singleKey, out innerList))
                {
                    innerList = new List<TElement>();
                    dictionary[singleKey] = innerList;
                }
                innerList.Add(singleElement);
            }
            return dictionary;
        }

      

        /// <summary>
        /// Like ToDictionaryList, but each key's elements go into a set, so repeated elements are
        /// kept once.
        /// </summary>
        public static Dictionary<TKey, HashSet<TElement>> ToDictionaryHashSet<TSource, TKey, TElement>(
            this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TSource, TElement> elementSelector
        ) where TKey : notnull
        {
            var dictionary = new Dictionary<TKey, HashSet<TElement>>();
            foreach (var s in source)
            {
                TKey singleKey = keySelector(s);
                TElement singleElement = elementSelector(s);
                HashSet<TElement>? innerList = null;
                if (!dictionary.TryGetValue(singleKey, out innerList))
                {
                    innerList = new HashSet<TElement>();
                    dictionary[singleKey] = innerList;
                }
                innerList.Add(singleElement);
            }
            return dictionary;
        }

        public static void AddRange<T>(this ICollection<T> target, IEnumerable<T> source)
        {
            foreach (T cRange in source)
            {
                target.Add(cRange);
            }
        }

        /// <summary>
        /// Adds missing keys to the dictionary, using the provided value getter.
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="target"></param>
        /// <param name="keys"></param>
        /// <param name="getValue"></param>
        public static void AddMissingKeys<TKey,TValue>( this Dictionary<TKey, TValue> target, IEnumerable<TKey> keys, Func<TKey,TValue> getValue )
        {
            foreach (var cKey in keys)
            {
                // Existing entries are left as they are, and getValue is called only for keys that
                // are missing.
                if (!target.ContainsKey(cKey))
                {
                    target.Add(cKey, getValue(cKey));
                }
            }
        }

        /// <summary>
        /// Keeps elements of pThis that also appear in pOther; duplicates in pThis are kept rather
        /// than merged.
        /// </summary>
        public static IQueryable<T> IntersectAll<T>(this IQueryable<T> pThis,IQueryable<T> pOther) where T : class, IDatabaseEntity => pThis.Where(elem => pOther.Contains(elem) );

        public static IQueryable<T> ExceptAll<T>(this IQueryable<T> pThis, IQueryable<T> pOther) where T : class, IDatabaseEntity => pThis.Where(elem => !pOther.Contains(elem));

        public static IQueryable<T> NotDeleted<T>(this IQueryable<T> pThis) where T : class, IDatastoreEntity => pThis.Where(o => !o.IsDeleted);

        /// <summary>
        /// Specify a start version and this filters out deleted items that are older than this.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="pThis"></param>
        /// <param name="iStartVersion"></param>
        /// <returns></returns>
        public static IQueryable<T> Recent<T>(this IQueryable<T> pThis, long iStartVersion) where T : class, IDatastoreEntity => pThis.Where(  o => !o.IsDeleted || o.Version >= iStartVersion );

        /// <summary>
        /// Filters out old items that were deleted. Will not filter these out if we're in a history batch.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="pThis"></param>
        /// <returns></returns>
        public static IQueryable<T> Recent<T>(this IQueryable<T> pThis) where T : class, IDatastoreEntity
        {
            // Only works when the query comes from a NeoLinq provider whose context is WELNETEC4Main;
            // any other provider fails the cast.
            WELNETEC4Main pDB = (WELNETEC4Main)((NeoLinq.NeoQueryProvider)pThis.Provider).Context;

            if (pDB.IsInBatch)
            {
                //If we're in a batch the client needs to know when things have been deleted too. So this needs to return both deleted and non deleted items.  Filter by version (can't let client get old history!).
                //If you want to hide deleted items you can. Do a +pList.NotDeleted to the DAO calls
                return pThis.Where(o => !o.IsDeleted || o.Version >= pDB.HistoryBatchStartVersion);
            }
            else
            {
                //Default behviour
                return pThis.Where(o => !o.IsDeleted);
            }
        }


        /// <summary>
        /// Chunked where clause to simulate the behaviour of WherePkIn.
        /// </summary>
        /// <returns>Returns a concrete list of values</returns>
        public static List<TSource> WhereMemberIn<TSource, TComparer>( this IQueryable<TSource> source, Expression<Func<TSource, TComparer>> memberSelector, IEnumerable<TComparer> comparerCollection)
        {
            var membersToCompare = comparerCollection.Distinct().ToList();

            // Keeps each IN list to 2000 values per query.
            int chunkSize = 2000;

            List<TSource> reification = new List<TSource>();

            for (int i = 0; i < membersToCompare.Count; i += chunkSize)
            {
                var pkChunk = membersToCompare.Skip(i).Take(chunkSize);

                // Builds Enumerable.Contains over the constant chunk against the selected member,
                // reusing the selector's parameter so the lambda binds to the same row variable.
                var simplePkChunkLambda = Expression.Lambda<Func<TSource, bool>>(
                    Expression.Call(
                        typeof(Enumerable), "Contains",
                        new Type[] { typeof(TComparer                    ) },
                        Expression.Constant( pkChunk ),
                        memberSelector.Body
                    ), memberSelector.Parameters
                );

                var sourceAndWhere = source.Where(simplePkChunkLambda);

                reification.AddRange(sourceAndWhere.ToList());
            }

            return reification;
        }

        /// <summary>
        /// Loads rows whose Pk is in the given set, 2000 keys per query, and returns a materialised
        /// list. Duplicate keys are removed first, so each row is fetched at most once.
        /// </summary>
        public static List<TSource> WherePkIn<TSource>(this IQueryable<TSource> source, IEnumerable<int> comparerCollection, Expression<Func<TSource, bool>>? additionalWhereClause = null ) where TSource : IDatabaseEntity
        {
            var membersToCompare = comparerCollection.ToHashSet();

            int chunkSize = 2000;

            List<TSource> reification = new List<TSource>();

            foreach (int[] pkChunk in Chunk(membersToCompare,chunkSize))
            {
                // Each chunk runs as its own query, so the extra where clause is applied per chunk
                // rather than once over the whole result.
                var x = source.Where(
                i => pkChunk.Contains(
                (i as IDatabaseEntity).Pk
                )
                );

                if (additionalWhereClause != null)
                {
                    x = x.Where(additionalWhereClause);
                }

                reification.AddRange(x);
            }

            return reification;
        }

        /// <summary>
        /// Splits the sequence into arrays of at most size items, in source order; an empty source
        /// yields nothing. Example: 4500 items with size 2000 give arrays of 2000, 2000 and 500.
        /// </summary>
        public static IEnumerable<TSource[]> Chunk<TSource>(this IEnumerable<TSource> source, int size = 2000)
        {
            using var enumerator = source.GetEnumerator();

            while (enumerator.MoveNext())
            {
                // A fresh array is allocated for each chunk, so callers may keep earlier chunks
                // after the next is produced.
                var result = new TSource[size];
                result[0] = enumerator.Current;
                for (var i = 1; i < size; i++)
                {
                    if (!enumerator.MoveNext())
                    {
                        // The final partial chunk is trimmed to the count actually read, so no
                        // array ever carries trailing default slots.
                        Array.Resize(ref result, i);
                        yield return result;
                        yield break;
                    }
                    result[i] = enumerator.Current;
                }
                yield return result;
            }
        }

    }

}
