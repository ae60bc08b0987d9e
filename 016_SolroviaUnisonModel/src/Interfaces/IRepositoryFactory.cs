/*
 * Single source of repositories. It has one generic accessor that returns a query repository for
 * any keyed, versioned entity, and one typed accessor per entity area. The typed interfaces add
 * calls of their own; INodeRepository and ISubscriberRepository, for example, add add, update and
 * mark-deleted operations. The generic, node, event, alarm, graphic view, node relation, method
 * call, term, term state, transaction log and subscriber repositories returned here all extend
 * IDisposable, so the caller disposes each one it obtains.
 */
using System;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Shared;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface IRepositoryFactory
    {
        /// <summary>
        /// Returns the database machine name as a plain string, separate from any repository.
        /// </summary>
        string GetDatabaseMachineName();


        //Repository Accessors
        IQueryRepository<T> GetQueryRepository<T>(Boolean allowProxyCreation = true)
            where T : class, IKey, IVersionable;

        /// <summary>
        /// Every accessor here except GetSystemInfoRepository takes allowProxyCreation, and it
        /// defaults to true when omitted.
        /// </summary>
        IUserRepository GetUserRepository(Boolean allowProxyCreation = true);
        /// <summary>
        /// The transaction log repository queries AccessLog entities and writes access and
        /// method-call log entries.
        /// </summary>
        ITransactionLogRepository GetTransactionLogRepository(Boolean allowProxyCreation = true);
        INodeRepository GetNodeRepository(Boolean allowProxyCreation = true);
        INodePropertyDataRepository GetNodePropertyDataRepository(Boolean allowProxyCreation = true);
        INodeTypeRepository GetNodeTypeRepository(Boolean allowProxyCreation = true);
        IDeviceRepository GetDeviceRepository(Boolean allowProxyCreation = true);
        IAccessGroupRepository GetAccessGroupRepository(Boolean allowProxyCreation = true);
        ICardProfileRepository GetCardProfileRepository(Boolean allowProxyCreation = true);
        ISubscriberRepository GetSubscriberRepository(Boolean allowProxyCreation = true);
        /// <summary>
        /// Use this rather than the generic accessor to reach RespondToMethodCall, which
        /// IQueryRepository lacks.
        /// </summary>
        IMethodCallRepository GetMethodCallRepository(Boolean allowProxyCreation = true);
        IMethodRepository GetMethodRepository(Boolean allowProxyCreation = true);
        IEventRepository GetEventRepository(Boolean allowProxyCreation = true);
        IGlobalSettingRepository GetGlobalSettingRepository(Boolean allowProxyCreation = true);
        IGraphicViewRepository GetGraphicViewRepository(Boolean allowProxyCreation = true);
        IGraphicViewPropertyDataRepository GetGraphicViewPropertyDataRepository(Boolean allowProxyCreation = true);
        IAlarmRepository GetAlarmRepository(Boolean allowProxyCreation = true);
        IUserDataFieldRepository GetUserDataFieldRepository(Boolean allowProxyCreation = true);
        ITermRepository GetTermRepository(Boolean allowProxyCreation = true);
        ITermStateRepository GetTermStateRepository(Boolean allowProxyCreation = true);
        INodeRelationRepository GetNodeRelationRepository(Boolean allowProxyCreation = true);
        IOperatorRepository GetOperatorRepository(Boolean allowProxyCreation = true);
        /// <summary>
        /// ISystemInfoRepository does not extend IDisposable, unlike the other returned interfaces,
        /// so it cannot be used in a using statement.
        /// </summary>
        ISystemInfoRepository GetSystemInfoRepository();
    }
}
