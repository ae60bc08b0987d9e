using System;
using System.Linq;

namespace WELNETEC.DataAccessLayer
{
    /// <summary>
    /// Collects all methods for handling db store subscription
    /// </summary>
    public class SubscriberTools
    {
        /// <summary>
        /// Reference to datastore
        /// </summary>
        private WELNETEC4Main m_pDB;

        /// <summary>
        /// Object constructor
        /// </summary>
        /// <param name="pDB">Reference to datastore</param>
        internal SubscriberTools(WELNETEC4Main pDB)
        {
            m_pDB = pDB;
        }

        #region CreateLinkedSubscriber()

        /// <summary>
        /// Create a new subscriber object with given owner GUID
        /// </summary>
        /// <param name="ownerId">Owner GUID</param>
        /// <returns>Created subscriber</returns>
        public Subscriber CreateLinkedSubscriber(Guid ownerId)
        {
            // Single() throws if the stored procedure returns no row or more than one.
            var pResult = m_pDB.SpCreateSubscriber(ownerId).Single();
            var pSubscriber = m_pDB.Subscribers.FindEntityById(pResult.SubscriberPK, false);
            // The version comes from the procedure result, not from the entity that was loaded.
            pSubscriber.LastVersion = pResult.LastVersion;
            return pSubscriber;
        }

        #endregion

        #region InitSubscriberStatus()

        /// <summary>
        /// Initializes the given subscriber
        /// </summary>
        /// <param name="pSubscriber">Subscriber to initialize</param>
        /// <param name="bReset">Should the subscriber be reset</param>
        /// <returns>Last version of the subscriber</returns>
        public long InitSubscriberStatus(Subscriber pSubscriber, bool bReset = false)
        {
            // No result row means the subscriber can't be initialized, and this is reported as
            // unsynchronized history.
            var pResult = m_pDB.SpInitSubscriber(pSubscriber.Pk, bReset).FirstOrDefault();

            if (pResult == null)
            {
                throw new EHistoryUnsyncronized(pSubscriber);
            }

            pSubscriber.LastVersion = pResult.LastVersion;
            pSubscriber.LastPing = DateTime.UtcNow;

            return pResult.LastVersion;
        }

        #endregion

        #region PingSubscriber()

        /// <summary>
        /// Pings the given subscriber in order to keep the db link alive
        /// </summary>
        /// <param name="pSubscriber">Subscriber to update</param>
        /// <param name="bForce">Ping even if enough time didn't pass</param>
        public void PingSubscriber(Subscriber pSubscriber, bool bForce = false)
        {
            if (!bForce && !pSubscriber.NeedsPing)
            {
                return;
            }

            // A version below 1 means the subscriber was never initialized, so it is initialized
            // before its lock is pinged.
            if (pSubscriber.LastVersion < 1)
            {
                InitSubscriberStatus(pSubscriber, false);
            }

            // A null version pings without setting a version; a false result means the subscriber
            // lost its link.
            if (!m_pDB.SpSetSubscriberLock(pSubscriber.Pk, null, false))
            {
                throw new EHistoryUnsyncronized(pSubscriber);
            }

            pSubscriber.LastPing = DateTime.UtcNow;
        }
        #endregion

        #region SetSubscriberLock(Subscriber pSubscriber, long iVersion, bool bWriteLock)

        /// <summary>
        /// Performs the pinging/lock acquisition/lock release - a wrapper around the
        /// sp_SetSubscriberLock so we can do more complex pinging operations.
        /// 
        /// bWriteLock - When true, writing of the subscriber's last save is OK. When
        /// false, the write is not allowed to happen.
        /// 
        /// pSubscriber - The subscriber obj with which we'll perform pinging ops and
        /// that will accept the updated last save value.
        /// 
        /// iVersion - The "last save" value that the application is currently at.
        /// 
        /// canPing - Indicates if this instance is allowed to ping or NOT. The reason
        /// we put this in is because there are cases where two processes that share the
        /// same subscriber must avoid "true" pinging behavior since the db lock could
        /// be released before the locking process over is actually done. Such a case
        /// happens when using write off-loading.
        /// </summary>
        /// <param name="canPing">Indicates if this instance is allowed to ping or NOT. The
        /// reason we put this in is because there are cases where two processes that share the
        /// same subscriber must avoid "true" pinging behavior since the db lock could
        /// be released before the locking process over is actually done. Such a case
        /// happens when using write off-loading.
        /// </param>
        public void SetSubscriberLock(Subscriber pSubscriber, long iVersion, bool bWriteLock = true, bool canPing = true, WELNETEC4Main db = null)
        {
            // An optional datastore lets the call run on another connection; the default is the
            // one given at construction.
            var pDatastore = db ?? m_pDB;

            // The database is called only when the version changes under a write lock or a ping is
            // due and allowed. Otherwise only the local version is updated.
            if ((bWriteLock && iVersion != pSubscriber.LastVersion) || (canPing && pSubscriber.NeedsPing))
            {
                if (!pDatastore.SpSetSubscriberLock(pSubscriber.Pk, bWriteLock ? (long?)iVersion : null, false))
                {
                    throw new EHistoryUnsyncronized(pSubscriber);
                }

                pSubscriber.LastPing = DateTime.UtcNow;
            }

            // Set even when no database call was made, so a later call with the same version skips
            // the write.
            pSubscriber.LastVersion = iVersion;
        }
        #endregion
    }
}
