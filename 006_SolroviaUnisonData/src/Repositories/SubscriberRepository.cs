/*
 * Gives full read and write access to subscribers, with each subscriber's Operator loaded in the
 * same query. It adds a lock call through a stored procedure. A subscriber counts as changed when
 * its own version or its operator's version lies in the requested window.
 */
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;
using System.Data;

namespace Solrovia.Unison.Data.Repositories
{
    public class SubscriberRepository : FullRepositoryBase<Subscriber>, ISubscriberRepository
    {
        public SubscriberRepository(IUnisonDataContext dbContext, bool allowProxyCreation = true)
            : base(dbContext, allowProxyCreation)
        {
        }

        public bool SetSubscriberLock(int subscriberPk, long version)
        {
            // Returns true only when the command's integer result is exactly 1; 0 or any other
            // number gives false. The version is sent as BigInt to match the long parameter.
            return ExecuteSqlCommand("spSetSubscriberLock @iSubscriberPK, @iLastVersion",
                new SqlParameter { ParameterName = "iSubscriberPK", SqlDbType = SqlDbType.Int, Value = subscriberPk },
                new SqlParameter { ParameterName = "iLastVersion", SqlDbType = SqlDbType.BigInt, Value = version }
                ) == 1;
        }

        public IQueryable<Subscriber> ChangesSinceInQuery(IQueryable<Subscriber> query, long fromVersion)
        {
            // Example: fromVersion 10 picks a subscriber at version 4 whose operator is at version
            // 11. A subscriber with no operator passes only on its own version.
            return query.Where(s => s.Version > fromVersion || (s.Operator != null && s.Operator.Version > fromVersion));
        }

        public IQueryable<Subscriber> ChangesSinceInQuery(IQueryable<Subscriber> query, long fromVersion, long toVersion)
        {
            return query.Where(s => (s.Version > fromVersion && s.Version <= toVersion) || (s.Operator != null && s.Operator.Version > fromVersion && s.Operator.Version <= toVersion));
        }

        public override IQueryable<Subscriber> ChangesSince(long fromVersion)
        {
            return ChangesSinceInQuery(Query(), fromVersion);
        }

        public override IQueryable<Subscriber> ChangesSince(long fromVersion, long toVersion)
        {
            return ChangesSinceInQuery(Query(), fromVersion, toVersion);
        }

        public override IQueryable<Subscriber> Query()
        {
            return base.Query().Include(s => s.Operator);
        }
    }
}
