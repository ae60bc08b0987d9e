using System;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Interfaces
{
    /// <summary>
    /// Methods, read only.
    /// </summary>
    public interface IMethodRepository : IQueryRepository<Method>, IDisposable
    {
    }
}
