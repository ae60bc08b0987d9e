/*
 * Contracts for following database changes per node. A subscription for entity type T keeps the
 * last version it has seen and can be paused, paused with tracking left on, or resumed. Subscribe
 * registers a callback that receives the changed entities with their TableVersionInfo, and Include
 * takes a property expression on T. IEntityChangeSubscription hands out subscriptions by node key.
 */
using System;
using System.Collections.Generic;

using Solrovia.Unison.Model;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.TableTracker
{
    public interface IChangeSubscriptionBase
    {
        int NodePk { get; }

        long LastVersion { get; }

        bool IsPaused { get; }

        bool IsPausedWithTrackingEnabled { get; }

        void Resume();

        void Pause();

        void PauseWithTracking();

        void Complete(
            TableVersionInfo tableVersionInfo);
    }

    /// <summary>
    /// T must be a class implementing IKey and IVersionable, so every changed entity carries a key
    /// and a Version comparable with LastVersion.
    /// </summary>
    public interface IChangeSubscription<T> : IChangeSubscriptionBase where T : class, IKey, IVersionable
    {
        /// <summary>
        /// Subscribe and Include return the subscription itself so calls can be chained;
        /// allowProxyCreationOnEntity defaults to true.
        /// </summary>
        IChangeSubscription<T> Subscribe(
            // action called when entities have been added or modified in the database
            // parameter 1: this
            // parameter 2: the entities
            // parameter 3: meta data about the current transaction
            Action<
                IChangeSubscription<T>,
                IEnumerable<T>,
                TableVersionInfo> callback,
            bool allowProxyCreationOnEntity = true);

        bool Unsubscribe();

        IChangeSubscription<T> Include(
            System.Linq.Expressions.Expression<Func<T, object>> expression);
    }

    public interface IEntityChangeSubscription
    {
        int RootNodePk { get; }

        IChangeSubscription<T> GetSubscription<T>(
            int nodePk) where T : class, IKey, IVersionable;
    }
}
