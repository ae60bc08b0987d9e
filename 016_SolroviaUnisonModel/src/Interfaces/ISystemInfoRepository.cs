/*
 * Returns a SQL version string and system info for each device server, keyed by DeviceServer; it
 * is not disposable.
 */
using System;
using System.Collections.Generic;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Shared;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface ISystemInfoRepository
    {
        String GetSqlVersionInfo();
        Dictionary<DeviceServer, SystemInfo> GetSystemInfoForDeviceServers();
    }
}
