/*
 * Wraps the method-call entity in the shared query repository base and adds one write path. That
 * path reports a call's outcome through the stored procedure spRespondMethodCall, passing the call
 * key, a status and a message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Data.Repositories
{
    public class MethodCallRepository : QueryRepositoryBase<MethodCall>, IMethodCallRepository
    {
        public MethodCallRepository(IUnisonDataContext dbContext, bool allowProxyCreation = true)
            : base(dbContext, allowProxyCreation)
        {
        }

        public void RespondToMethodCall(int methodKey, int status, string message)
        {
            // The last three parameters are always sent as null, null and false, so this path
            // never names a node or queue and never asks for priority. Each @name in the command
            // text must match a ParameterName below.
            ExecuteSqlCommand
            (
                "spRespondMethodCall @iMethodCallPK, @iResponseStatus, @strResponseData, @iNodePK, @iQueueID, @bPriority",
                new SqlParameter { ParameterName = "iMethodCallPK", SqlDbType = SqlDbType.Int, Value = methodKey },
                new SqlParameter { ParameterName = "iResponseStatus", SqlDbType = SqlDbType.Int, Value = status },
                new SqlParameter { ParameterName = "strResponseData", SqlDbType = SqlDbType.NVarChar, Value = message },
                new SqlParameter { ParameterName = "iNodePK", SqlDbType = SqlDbType.Int, Value = DBNull.Value },
                new SqlParameter { ParameterName = "iQueueID", SqlDbType = SqlDbType.Int, Value = DBNull.Value },
                new SqlParameter { ParameterName = "bPriority", SqlDbType = SqlDbType.Bit, Value = false }
            );
        }
    }
}
