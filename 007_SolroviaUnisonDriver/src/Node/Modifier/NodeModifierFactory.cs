/*
 * Creates NodeModifier instances that share one data context factory, type resolver and pair of id
 * resolvers. The For overloads target an existing node with parent key 0, so Commit marks or
 * updates it. The NewChildFor overloads pass node key 0 and the parent's key, so Commit inserts a
 * new child.
 */
using System;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Driver.IdResolvers;
using Solrovia.Unison.Driver.Loading;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.Node.Modifier
{
	internal class NodeModifierFactory : INodeModifierFactory
	{
		private readonly IUnisonDataContextFactory _unisonDataContextFactory;
		private readonly IUnisonTypeResolver _unisonNodeTypeResolver;
		private readonly IIdResolver _scheduleIdResolver;
		private readonly IIdResolver _cardProfileIdResolver;

		/// <summary>
		/// Takes the concrete node type resolver and the schedule and card profile resolver
		/// interfaces, and stores them as the general interfaces the modifier needs.
		/// </summary>
		public NodeModifierFactory(IUnisonDataContextFactory unisonDataContextFactory, UnisonNodeTypeResolver unisonNodeTypeResolver,
			IScheduleIdResolver scheduleIdResolver, ICardProfileIdResolver cardProfileIdResolver)
		{
			_unisonDataContextFactory = unisonDataContextFactory;
			_unisonNodeTypeResolver = unisonNodeTypeResolver;
			_scheduleIdResolver = scheduleIdResolver;
			_cardProfileIdResolver = cardProfileIdResolver;
		}

		public INodeModifier For(INodeIdentifier targetNode)
		{
			return new NodeModifier(_unisonDataContextFactory, _unisonNodeTypeResolver, _scheduleIdResolver, _cardProfileIdResolver, targetNode.Pk, 0);
		}

		public INodeModifier<T> For<T>(UnisonNode<T> targetNode)
		{
			var lNode = new NodeModifier<T>(_unisonDataContextFactory, _unisonNodeTypeResolver, _scheduleIdResolver, _cardProfileIdResolver, targetNode.Pk, 0);

			// The node's property data type is set up front, since no configuration object is
			// supplied here.
			lNode.ForceUnderlyingConfigurationType(targetNode.PropertyDataType);
			return lNode;
		}
		
		public INodeModifier NewChildFor(INodeIdentifier parentNode, String name, object configuration)
		{
			INodeModifier newInstance = new NodeModifier(_unisonDataContextFactory, _unisonNodeTypeResolver, _scheduleIdResolver, _cardProfileIdResolver, 0, parentNode.Pk);
			// A null configuration records nothing here.
			newInstance.SetPropertyData(configuration);
			// The name becomes a deferred detail setter; Insert still corrects it against siblings
			// unless DoNotCorrectNodeName is read.
			newInstance.Details.Set(d => d.Name, name);
			return newInstance;
		}

		public INodeModifier<T> NewChildFor<T>(INodeIdentifier parentNode, String name)
		{
			var newInstance = new NodeModifier<T>(_unisonDataContextFactory, _unisonNodeTypeResolver, _scheduleIdResolver, _cardProfileIdResolver, 0, parentNode.Pk);
            ((INodeModifier)newInstance).Details.Set((d => d.Name), name);
			return newInstance;
		}

		public INodeModifier<TC> NewChildFor<TC>(INodeIdentifier parentNode, TC configuration = null) where TC : class
		{
			var newInstance = new NodeModifier<TC>(_unisonDataContextFactory, _unisonNodeTypeResolver, _scheduleIdResolver, _cardProfileIdResolver, 0, parentNode.Pk);
			((INodeModifier)newInstance).SetPropertyData(configuration);
			return newInstance;
		}
	}
}
