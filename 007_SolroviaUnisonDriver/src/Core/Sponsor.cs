using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Security.Permissions;

namespace Solrovia.Unison.Driver.Core
{
    /// <summary>
    /// Provides sponsorship for a remote server object for reference counting based garbage collection.
    /// refer https://docs.microsoft.com/en-us/dotnet/framework/remoting/sponsoring-remote-server-objects
    /// </summary>
    [Serializable]
    [SecurityPermission(SecurityAction.Demand, Infrastructure = true)]
    internal sealed class Sponsor<TInterface> : ISponsor, IDisposable
        where TInterface : class
    {
        private TInterface _instance;

        /// <summary>
        /// Create a new instance of the <see cref="Sponsor{T}"/>.
        /// </summary>
        /// <param name="instance"></param>
        public Sponsor(TInterface instance)
        {
            Instance = instance;

            // Objects that are not MarshalByRefObject have no lease, so they are only held, not
            // sponsored.
            if (Instance is MarshalByRefObject)
            {
                var lease = RemotingServices.GetLifetimeService(Instance as MarshalByRefObject) as ILease;
                if (lease != null)
                {
                    // From here the lease manager calls Renewal before the lease expires, until
                    // Unregister runs in Dispose.
                    lease.Register(this);
                }
            }
        }

        /// <summary>
        /// Sponsor destructor. Will be called when object is being garbaged collected.
        /// </summary>
        ~Sponsor()
        {
            // The finalizer path skips the instance and the lease, since other managed objects may
            // already be finalized.
            Dispose(false);
        }

        /// <summary>
        /// Get the instance of this sponsor's client.
        /// </summary>
        public TInterface Instance
        {
            get
            {
                if (IsDisposed)
                    throw new ObjectDisposedException("Instance");

                return _instance;
            }
            private set => _instance = value;
        }

        /// <summary>
        /// Request for a sponsor to renew a lease for a particular client hasn't exceeded its lease's timeout
        /// refer https://msdn.microsoft.com/en-us/library/system.runtime.remoting.lifetime.isponsor.renewal.aspx
        /// </summary>
        TimeSpan ISponsor.Renewal(ILease lease)
        {
            // Returning zero tells the lease not to renew, so the remote object can expire after
            // Dispose.
            if (IsDisposed)
                return TimeSpan.Zero;

            // Each renewal extends the lease by the default renew-on-call time.
            return LifetimeServices.RenewOnCallTime;
        }

        /// <summary>
        /// Is the sponsor disposed.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    // Dispose the instance if it's disposable.
                    if (Instance is IDisposable)
                        ((IDisposable)Instance).Dispose();

                    if (Instance is MarshalByRefObject)
                    {
                        // Dispose the associated between client and a particular lifetime service object.
                        object lifetimeService = RemotingServices.GetLifetimeService(Instance as MarshalByRefObject);
                        if (lifetimeService is ILease)
                            ((ILease)lifetimeService).Unregister(this);
                    }
                }

                Instance = default(TInterface);
                // Set IsDisposed last, because the Instance getter throws once it is true and the
                // steps above still read Instance.
                IsDisposed = true;
            }
        }
    }
}
