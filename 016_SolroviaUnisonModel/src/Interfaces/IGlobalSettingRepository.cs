using System;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Interfaces
{
    /// <summary>
    /// Global settings, read only.
    /// </summary>
    public interface IGlobalSettingRepository : IQueryRepository<GlobalSetting>, IDisposable
    {
    }
}
