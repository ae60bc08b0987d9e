/*
 * Reads the SQL Server version string and the system information for each device server not marked
 * deleted, straight from the data context. For each server, it finds the parameter description
 * with DescID 0 for the server node's type. It then takes that node's undeleted parameter for the
 * description and deserializes the parameter's value.
 */
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;
using Solrovia.Unison.Shared;

// ReSharper disable IdentifierTypo

namespace Solrovia.Unison.Data.Repositories
{
    internal class SystemInfoRepository : ISystemInfoRepository
    {
        protected IUnisonDataContext UnisonDataContext { get; private set; }

        public SystemInfoRepository(IUnisonDataContext dataContext)
        {
            UnisonDataContext = dataContext;
        }

        public Dictionary<DeviceServer, SystemInfo> GetSystemInfoForDeviceServers()
        {
            // Servers are materialized with ToList before the lookups, so each server gets its own
            // follow-up queries. A server with no description or an empty value stays in the
            // result, mapped to null.
            var deviceServers = UnisonDataContext.DeviceServers.Where(server => !server.IsDeleted).ToList();
            var deviceServerSystemInfos = deviceServers.Select(ds => new { deviceServer = ds, systemInfo = GetSystemInfoForDeviceServer(ds) });
            return deviceServerSystemInfos.ToDictionary(ds => ds.deviceServer, ds => ds.systemInfo);
        }

        private SystemInfo GetSystemInfoForDeviceServer(DeviceServer deviceServer)
        {
            var systemInfoDesc = UnisonDataContext.NodeTypeParamDescs.FirstOrDefault(ntpd => ntpd.DescID == 0 && ntpd.NodeType_fk == deviceServer.Node.NodeTypeFk);

            if (systemInfoDesc == null)
                return null;
           
            var systemInfoParam = UnisonDataContext.NodeParams.FirstOrDefault(np => np.Node_fk == deviceServer.Node_fk && np.NodeTypeParamDesc_fk == systemInfoDesc.Pk && !np.IsDeleted);
       
            if (string.IsNullOrEmpty(systemInfoParam?.Value))
                return null;

            return SystemInfo.Deserialize(systemInfoParam.Value);
        }

        public string GetSqlVersionInfo()
        {
            // @@VERSION returns a single row, so FirstOrDefault yields that string, or null if no
            // row comes back.
            var version = UnisonDataContext.ExecuteSqlQuery<string>("select @@VERSION").FirstOrDefault();
            return version;
        }
    }
}
