/*
 * Generic contract for adding a single entity or a range of entities of a reference type,
 * returning the added entities. Implementers are also units of work and disposable.
 */
using System;
using System.Collections.Generic;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface IAddRepository<T> : IUnitOfWork, IDisposable
        where T : class
    {
        T Add(T entity);

        IEnumerable<T> AddRange(IEnumerable<T> entities);
    }

}
