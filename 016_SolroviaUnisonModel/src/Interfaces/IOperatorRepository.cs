using System;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Interfaces
{
    /// <summary>
    /// Operators, read only.
    /// </summary>
    public interface IOperatorRepository : IQueryRepository<Operator>, IDisposable
    {
    }
}
