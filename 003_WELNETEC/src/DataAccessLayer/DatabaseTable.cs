/*
 * Typed NeoTable bound to a NeoContext for entities that are both context and database entities;
 * it adds no behaviour of its own.
 */
using NeoLinq;
using Solrovia.Unison.Abstractions.Interfaces;

namespace WELNETEC.DataAccessLayer
{
    public class DatabaseTable<TEntity> : NeoTable<TEntity> where TEntity : class, IContextEntity, IDatabaseEntity
    {
        public DatabaseTable(NeoContext ctx) : base(ctx)
        {

        }
    }
}
