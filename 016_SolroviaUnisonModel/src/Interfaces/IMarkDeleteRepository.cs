/*
 * Repository that flags entities deleted by instance, by predicate expression or by int key. T
 * must implement IMarkDeleted, and the unit-of-work contract comes with it.
 */
using System;
using System.Linq.Expressions;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface IMarkDeleteRepository<T> : IUnitOfWork, IDisposable where T : class, IMarkDeleted
    {
        void MarkAsDeleted(T entity);

        void MarkAsDeleted(Expression<Func<T, bool>> where);

        void MarkAsDeletedByKey(int id);
    }
}
