/*
 * Adds Update to a unit of work; T is contravariant, so IUpdateRepository<Base> can serve where
 * IUpdateRepository<Derived> is expected.
 */
namespace Solrovia.Unison.Model.Interfaces
{
    public interface IUpdateRepository<in T> : IUnitOfWork where T : class
    {
        void Update(T entity);
    }
}
