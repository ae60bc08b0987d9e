using System;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Interfaces
{
    /// <summary>
    /// Devices, read only.
    /// </summary>
    public interface IDeviceRepository : IQueryRepository<Device>, IDisposable
    {
    }
}
