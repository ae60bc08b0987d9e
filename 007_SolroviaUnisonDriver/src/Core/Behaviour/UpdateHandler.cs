/*
 * Adapts delegates to IUpdateHandler calls. Synchronize and Update forward to delegates held in
 * explicit IUpdateHandlerFunctions properties. These can be set through that interface or copied
 * from a holder at construction, and any delegate not supplied throws NotImplementedException when
 * called.
 */
#region

using System;
using System.Collections.Generic;

#endregion

namespace Solrovia.Unison.Driver.Core.Behaviour
{
    internal class UpdateHandler<T> : IUpdateHandler<T>, IUpdateHandlerFunctions<T>
    {
        public UpdateHandler()
        {
            ((IUpdateHandlerFunctions<T>) this).Synchronize = (nc, c) => throw new NotImplementedException();
            ((IUpdateHandlerFunctions<T>) this).Update = (nc, c) => throw new NotImplementedException();
        }

        /// <summary>
        /// Null delegates in the holder are replaced by throwing stubs, so a missing function fails
        /// with NotImplementedException when called instead of a NullReferenceException.
        /// </summary>
        public UpdateHandler(IUpdateHandlerFunctions<T> holder)
        {
            ((IUpdateHandlerFunctions<T>) this).Synchronize = holder.Synchronize ?? ((nc, c) => throw new NotImplementedException());
            ((IUpdateHandlerFunctions<T>) this).Update = holder.Update ?? ((nc, c) => throw new NotImplementedException());
        }

        public bool Synchronize(INodeContext nc, IEnumerable<T> allData)
        {
            return ((IUpdateHandlerFunctions<T>) this).Synchronize(nc, allData);
        }

        public bool Update(INodeContext nc, ChangeSet<T> changeSet)
        {
            return ((IUpdateHandlerFunctions<T>) this).Update(nc, changeSet);
        }

        Func<INodeContext, IEnumerable<T>, bool> IUpdateHandlerFunctions<T>.Synchronize { get; set; }
        Func<INodeContext, ChangeSet<T>, bool> IUpdateHandlerFunctions<T>.Update { get; set; }
    }
}
