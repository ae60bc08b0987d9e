/*
 * Builds repositories on demand, each over a context it asks the injected context factory for.
 * Callers either call a typed getter or call GetQueryRepository with an entity type.
 * GetQueryRepository looks that type up in a map, built in the constructor, that links entity
 * types to the typed getters. The caller's proxy flag is forwarded unchanged to each repository.
 * Only GetDatabaseMachineName disposes the context it opens; the getters hand their contexts to
 * the repositories they return.
 */
using System;
using System.Collections.Generic;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Data.Repositories
{
    public class RepositoryFactory : IRepositoryFactory
    {
        /// <summary>
        /// Source of the context for every getter call; it is set once in the constructor.
        /// </summary>
        private readonly IUnisonDataContextFactory _unisonDataContextFactory;

        /// <summary>
        /// Maps an entity type to a getter that takes the proxy flag and returns the repository as
        /// object; GetQueryRepository casts that result back to IQueryRepository of the type.
        /// </summary>
        private readonly IDictionary<Type, Func<bool, object>> _repositories;

        public RepositoryFactory(IUnisonDataContextFactory unisonDataContextFactory)
        {
            _unisonDataContextFactory = unisonDataContextFactory;

            // GetQueryRepository can serve only the entity types listed here; the Method and
            // NodeType getters have no entry. Each method group converts to Func<bool, object>
            // because every getter takes a bool and returns a reference type. A new pair must map
            // a type to a getter whose repository implements IQueryRepository for that same type.
            _repositories = new Dictionary<Type, Func<bool, object>>
            {
                { typeof(User), GetUserRepository },
                { typeof(AccessLog), GetTransactionLogRepository },
                { typeof(AccessGroup), GetAccessGroupRepository },
                { typeof(CardProfile), GetCardProfileRepository },
                { typeof(Subscriber), GetSubscriberRepository },
                { typeof(MethodCall), GetMethodCallRepository },
                { typeof(Event), GetEventRepository },
                { typeof(GlobalSetting), GetGlobalSettingRepository },
                { typeof(Node), GetNodeRepository },
                { typeof(Device), GetDeviceRepository },
                { typeof(GraphicView), GetGraphicViewRepository },
                { typeof(Alarm), GetAlarmRepository },
                { typeof(Term), GetTermRepository },
                { typeof(Term_State), GetTermStateRepository },
                { typeof(UserDataField), GetUserDataFieldRepository },
                { typeof(NodeRelation), GetNodeRelationRepository },
                { typeof(Operator), GetOperatorRepository },
                { typeof(NodePropertyData), GetNodePropertyDataRepository },
                { typeof(GraphicViewPropertyData),GetGraphicViewPropertyDataRepository }
            };
        }

        public string GetDatabaseMachineName()
        {
            // The context is opened only to read the machine name, and the using block disposes it
            // once the name is returned.
            using (var uoc = _unisonDataContextFactory.NewContext())
            {
                return uoc.GetDatabaseMachineName();
            }
        }

        public IQueryRepository<T> GetQueryRepository<T>(bool allowProxyCreation = true) where T : class, IKey, IVersionable
        {
            // The dictionary indexer throws KeyNotFoundException for an unmapped type. Example:
            // GetQueryRepository<Node>(false) finds GetNodeRepository, calls it with false and
            // casts the NodeRepository it returns.
            var handlerFunc = _repositories[typeof(T)];
            // The explicit cast throws InvalidCastException if the mapped repository does not
            // implement IQueryRepository for T.
            return (IQueryRepository<T>)handlerFunc?.Invoke(allowProxyCreation);
        }
 
        public IUserRepository GetUserRepository(bool allowProxyCreation = true)
        {
            // Every typed getter follows this pattern, asking the factory for a context on each
            // call rather than reusing one.
            return new UserRepository(_unisonDataContextFactory.NewContext(), allowProxyCreation);
        }

        public ITransactionLogRepository GetTransactionLogRepository(bool allowProxyCreation = true)
        {
            return new TransactionLogRepository(_unisonDataContextFactory.NewContext(), allowProxyCreation);
        }

        public IAccessGroupRepository GetAccessGroupRepository(bool allowProxyCreation = true)
        {
            return new AccessGroupRepository(_unisonDataContextFactory.NewContext(), allowProxyCreation);
        }

        public ICardProfileRepository GetCardProfileRepository(bool allowProxyCreation = true)
        {
            return new CardProfileRepository(_unisonDataContextFactory.NewContext(), allowProxyCreation);
        }

        public ISubscriberRepository GetSubscriberRepository(bool allowProxyCreation = true)
        {
            return new SubscriberRepository(_unisonDataContextFactory.NewContext(), allowProxyCreation);
        }

        public IMethodCallRepository GetMethodCallRepository(bool allowProxyCreation = true)
        {
            return new MethodCallRepository(_unisonDataContextFactory.NewContext(), allowProxyCreation);
        }

        public IMethodRepository GetMethodRepository(bool allowProxyCreation = true)
        {
            return new MethodRepository(_unisonDataContextFactory.NewContext(), allowProxyCreation);
        }

        public IEventRepository GetEventRepository(bool allowProxyCreation = true)
        {
            return new EventRepository(_unisonDataContextFactory.NewContext(), allowProxyCreation);
        }

        public IGlobalSettingRepository GetGlobalSettingRepository(bool allowProxyCreation = true)
        {
            return new GlobalSettingRepository(_unisonDataContextFactory.NewContext(), allowProxyCreation);
        }

        public INodeRepository GetNodeRepository(bool allowProxyCreation = true)
        {
            return new NodeRepository(_unisonDataContextFactory.NewContext(), allowProxyCreation);
        }

        public INodePropertyDataRepository GetNodePropertyDataRepository(bool allowProxyCreation = true)
        {
            return new NodePropertyDataRepository(_unisonDataContextFactory.NewContext(), allowProxyCreation);
        }

        public INodeTypeRepository GetNodeTypeRepository(bool allowProxyCreation = true)
        {
            return new NodeTypeRepository(_unisonDataContextFactory.NewContext(), allowProxyCreation);
        }

        public IDeviceRepository GetDeviceRepository(bool allowProxyCreation = true)
        {
            return new DeviceRepository(_unisonDataContextFactory.NewContext(), allowProxyCreation);
        }

        public IGraphicViewRepository GetGraphicViewRepository(bool allowProxyCreation = true)
        {
            return new GraphicViewRepository(_unisonDataContextFactory.NewContext(), allowProxyCreation);
        }

        public IGraphicViewPropertyDataRepository GetGraphicViewPropertyDataRepository(bool allowProxyCreation = true)
        {
            return new GraphicViewPropertyDataRepository(_unisonDataContextFactory.NewContext(), allowProxyCreation);
        }

        public IAlarmRepository GetAlarmRepository(bool allowProxyCreation = true)
        {
            return new AlarmRepository(_unisonDataContextFactory.NewContext(), allowProxyCreation);
        }

        public ITermRepository GetTermRepository(bool allowProxyCreation = true)
        {
            return new TermRepository(_unisonDataContextFactory.NewContext(), allowProxyCreation);
        }
        public ITermStateRepository GetTermStateRepository(bool allowProxyCreation = true)
        {
            return new TermStateRepository(_unisonDataContextFactory.NewContext(), allowProxyCreation);
        }
        public IUserDataFieldRepository GetUserDataFieldRepository(bool allowProxyCreation = true)
        {
            return new UserDataFieldRepository(_unisonDataContextFactory.NewContext(), allowProxyCreation);
        }

        public INodeRelationRepository GetNodeRelationRepository(bool allowProxyCreation = true)
        {
            // The device key is not passed, so NodeRelationRepository gets its default of 0.
            return new NodeRelationRepository(_unisonDataContextFactory.NewContext(), allowProxyCreation);
        }

        public IOperatorRepository GetOperatorRepository(bool allowProxyCreation = true)
        {
            return new OperatorRepository(_unisonDataContextFactory.NewContext(), allowProxyCreation);
        }

        public ISystemInfoRepository GetSystemInfoRepository()
        {
            // This getter takes no proxy flag because SystemInfoRepository's constructor takes
            // only the context.
            return new SystemInfoRepository(_unisonDataContextFactory.NewContext());
        }
    }
}
