/*
 * A resolver that forwards both lookups to a resolver of type T, so one resolver's ids serve under
 * another resolver interface. AccessScheduleIdConfigurator uses this with the schedule id
 * resolver.
 */
namespace Solrovia.Unison.Driver.IdResolvers.Engine
{
    internal class PassthroughIdResolverEngine<T> : IIdResolver, IScheduleIdResolver, IAccessGroupIdResolver, ICardProfileIdResolver, IAccessScheduleIdResolver where T : IIdResolver
    {
        private readonly T _targetResolver;

        public PassthroughIdResolverEngine(T targetResolver)
        {
            _targetResolver = targetResolver;
        }

        public int? ResolvePk(object id)
        {
            return _targetResolver.ResolvePk(id);
        }

        public object ResolveId(int pk)
        {
            return _targetResolver.ResolveId(pk);
        }
    }
}
