using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Data.Repositories
{
    /// <summary>
    /// Repository for graphic views. A view counts as changed when it or one of its property
    /// values has a newer version. The view's binary data is not mapped; it is read through the
    /// database function FnGetGraphicViewBinData.
    /// </summary>
    public class GraphicViewRepository : QueryRepositoryBase<GraphicView>, IGraphicViewRepository
    {
        public GraphicViewRepository(IUnisonDataContext dbContext, bool allowProxyCreation = true)
            : base(dbContext, allowProxyCreation)
        {
        }

        public override IQueryable<GraphicView> Query()
        {
            return base.Query().Include(v => v.GraphicViewPropertyDatas);
        }

        public override IQueryable<GraphicView> ChangesSince(long fromVersion)
        {
            return ChangesSinceInQuery(Query(), fromVersion);
        }

        public override IQueryable<GraphicView> ChangesSince(long fromVersion, long toVersion)
        {
            return ChangesSinceInQuery(Query(), fromVersion, toVersion);
        }

        public IQueryable<GraphicView> ChangesSinceInQuery(IQueryable<GraphicView> query, long fromVersion)
        {
            return query.Where(v => v.Version > fromVersion || v.GraphicViewPropertyDatas.Any(p => p.Version > fromVersion));
        }

        public IQueryable<GraphicView> ChangesSinceInQuery(IQueryable<GraphicView> query, long fromVersion, long toVersion)
        {
            return query.Where(v => (v.Version > fromVersion && v.Version <= toVersion) ||
                                    v.GraphicViewPropertyDatas.Any(p => p.Version > fromVersion && p.Version <= toVersion));
        }

        /// <summary>
        /// One row per requested key that exists; each key is passed as its own parameter.
        /// </summary>
        public IEnumerable<GraphicViewBinData> GetXamlBytesByKeyAsync(IEnumerable<int> pks)
        {
            var parameters = pks.Distinct().Select((pk, i) => new SqlParameter("@pk" + i, pk)).ToArray();
            if (parameters.Length == 0)
                return new List<GraphicViewBinData>();

            var sql = "SELECT pk AS Pk, dbo.FnGetGraphicViewBinData(pk) AS BinData FROM GraphicView WHERE pk IN (" + string.Join(",", parameters.Select(p => p.ParameterName)) + ")";
            return UnisonDataContext.ExecuteSqlQuery<GraphicViewBinData>(sql, parameters).ToList();
        }

        public IEnumerable<GraphicViewBinData> GetAllXamlBytesAsnyc()
        {
            return UnisonDataContext.ExecuteSqlQuery<GraphicViewBinData>("SELECT pk AS Pk, dbo.FnGetGraphicViewBinData(pk) AS BinData FROM GraphicView WHERE IsDeleted = 0").ToList();
        }
    }
}
