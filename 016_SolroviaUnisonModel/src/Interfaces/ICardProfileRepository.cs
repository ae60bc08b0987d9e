using System;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Interfaces
{
    /// <summary>
    /// Card profiles with their fields.
    /// </summary>
    public interface ICardProfileRepository : IQueryRepository<CardProfile>, IDisposable
    {
    }
}
