/*
 * Reads Term rows with node, node type and event loaded, and runs raw SQL on the same context.
 * FetchTerm first checks that the node is initialised and calls spLockTerms, then looks up the
 * undeleted term, so the lookup always follows the procedure. Each failure raises one of the two
 * exception types declared here.
 */
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using Solrovia.Unison.Data.Extensions;
using System;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Data.Repositories
{
    public class TermRepository : QueryRepositoryBase<Term>, ITermRepository
    {
        public TermRepository(IUnisonDataContext dbContext, bool allowProxyCreation = true, int devicePk = 0)
            : base(dbContext, allowProxyCreation, devicePk)
        {
        }

        /// <summary>
        /// Both fetch methods go through this override, so the terms they return carry Node,
        /// Node.NodeType and Event without further loads.
        /// </summary>
        public override IQueryable<Term> Query()
        {
            return base.Query().Include(t => t.Node).Include(t => t.Node.NodeType)
                .Include(t => t.Event);
        }

        public void LockTerm(int pk, int subscriberPk)
        {
            // A missing node and a node whose Init flag is false take the same exception path; the
            // procedure runs only for an existing, initialised node.
            var node = UnisonDataContext.Nodes.FirstOrDefault(n => n.Pk == pk);

            if (node == null || !node.Init)
            {
                throw new CannotLockUninitializedNodeException("Cannot Lock Uninitialized Node");
            }

            // ReSharper disable once AccessToDisposedClosure
            UnisonDataContext.ExecuteSqlCommand("spLockTerms @nodePK,@subscriberPK",
                new SqlParameter
                {
                    ParameterName = "nodePK",
                    SqlDbType = SqlDbType.Int,
                    Value = pk
                }, new SqlParameter
                {
                    ParameterName = "subscriberPK",
                    SqlDbType = SqlDbType.Int,
                    Value = subscriberPk
                });
        }

        /// <summary>
        /// Clears AlarmType_fk on every term that has one, across all nodes whose device has the
        /// same device type as nodePk's device, not only on that node's terms. An unknown nodePk
        /// makes the subquery NULL, so no row changes.
        /// </summary>
        public void UnlinkAlarmTypeForAllEvent(int nodePk)
        {
            // ReSharper disable once AccessToDisposedClosure
            UnisonDataContext.ExecuteSqlCommand(@"update Term
						set Term.AlarmType_fk = null
						from Term t
						inner join Node n on t.Node_fk = n.pk
						inner join Device d on n.Device_fk = d.pk
						inner join DeviceType dt on d.DeviceType_fk = dt.pk
						where t.AlarmType_fk is not null and dt.pk = 
					(select distinct dt.pk from DeviceType dt
					inner join Device d on d.DeviceType_fk = dt.pk
					inner join Node n on d.pk = n.Device_fk
					where n.pk = @nodePk)",
                new SqlParameter
                {
                    ParameterName = "nodePk",
                    SqlDbType = SqlDbType.Int,
                    Value = nodePk
                });
        }

        public Term FetchTerm(int nodePk, int eventPk, int subscriberPk)
        {
            LockTerm(nodePk, subscriberPk);
            var term = Query().Where(t => t.NodeFk == nodePk && t.EventFk == eventPk).NotDeleted().FirstOrDefault();

            // A missing or deleted term raises a different exception type from the
            // uninitialised-node case.
            if (term == null)
            {
                throw new TermNotFoundAfterLockException("Term Not Found After Lock");
            }

            return term;
        }

        /// <summary>
        /// Unlike FetchTerm, takes no lock and also matches ExpressionFk; it reuses the same
        /// not-found exception type with another message.
        /// </summary>
        public Term FetchTermByNodeEventExpressionPk(int nodePk, int eventPk, int? expressionPk)
        {
            var term = Query().Where(t => t.NodeFk == nodePk && t.EventFk == eventPk && t.ExpressionFk == expressionPk)
                .NotDeleted()
                .FirstOrDefault();
            if (term == null)
            {
                throw new TermNotFoundAfterLockException("Term Not Found.");
            }

            return term;
        }
    }

    /// <summary>
    /// Raised by LockTerm, and so by FetchTerm, for a missing or uninitialised node.
    /// </summary>
    public class CannotLockUninitializedNodeException : Exception
    {
        public CannotLockUninitializedNodeException(string message) : base(message)
        {
        }
    }

    public class TermNotFoundAfterLockException : Exception
    {
        public TermNotFoundAfterLockException(string message) : base(message)
        {
        }
    }
}
