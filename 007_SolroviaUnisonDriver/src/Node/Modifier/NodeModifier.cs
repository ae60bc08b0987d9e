/*
 * Collects changes to one node through a fluent interface and writes them in one Commit.
 * SetPropertyData, the detail Set overloads, ChangeParent and the MarkDeleted, MarkDirty and
 * DoNotCorrectNodeName getters only record state in fields, and nothing reaches the database
 * before DoCommit. DoCommit then either only marks an existing node dirty, inserts a new child
 * under _parentPk when _nodePk is zero or less, or calls Update. Insert applies the recorded
 * details, corrects the name against its siblings, and saves the node to get its key. It then
 * writes each described property as a parameter, node relation or card profile reference, saves
 * again and runs status setup for the new node.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Autofac;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.IdResolvers;
using Solrovia.Unison.Driver.Loading;
using Solrovia.Unison.Driver.Status.Engine;
using Solrovia.Unison.Model;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.Node.Modifier
{
	internal partial class NodeModifier : INodeModifier, INodeDetailModifier
	{
		protected Type ConfigurationType { get; set; }
		/// <summary>
		/// Deferred setters, applied in call order to a NodeDetails object on insert, so a later
		/// Set of the same property wins.
		/// </summary>
		protected List<Action<Object>> DetailListing = new List<Action<Object>>();
		/// <summary>
		/// Values read from the configuration objects passed to SetPropertyData, keyed by property.
		/// </summary>
		protected Dictionary<PropertyInfo, Object> PropertyDataListing = new Dictionary<PropertyInfo, Object>();
		protected Boolean ValidateNodeName = true;
        protected Boolean IsDirty;
		protected Boolean IsDeleted;
		protected INodeIdentifier NewParentNode;

		private readonly IUnisonDataContextFactory _unisonDataContextFactory;
		private readonly IUnisonTypeResolver _unisonNodeTypeResolver;
		private readonly IIdResolver _scheduleIdResolver;
		private readonly IIdResolver _cardProfileIdResolver;
		
		/// <summary>
		/// Greater than zero for an existing node; zero or less sends DoCommit to Insert.
		/// </summary>
		private readonly int _nodePk;
		/// <summary>
		/// Parent of a new node; PrepareName also checks names among this parent's children.
		/// </summary>
		private readonly int _parentPk;
        private readonly ILogChannel _driverLogChannel;
        /// <summary>
        /// Valid primary keys per entity type for BuildNodeReferences, kept for the lifetime of
        /// this modifier.
        /// </summary>
        private readonly Dictionary<Type, List<int>> _existingKeys = new Dictionary<Type, List<int>>();

		internal NodeModifier(IUnisonDataContextFactory unisonDataContextFactory, IUnisonTypeResolver unisonNodeTypeResolver,
			IIdResolver scheduleIdResolver, IIdResolver cardProfileIdResolver, int nodePk, int parentPk)
		{
			_unisonDataContextFactory = unisonDataContextFactory;
			_unisonNodeTypeResolver = unisonNodeTypeResolver;
			_scheduleIdResolver = scheduleIdResolver;
			_cardProfileIdResolver = cardProfileIdResolver;
			
			_nodePk = nodePk;
			_parentPk = parentPk;
            
            // Takes the log channel from the driver container when a DriverContext is current,
            // otherwise from the supervisor log.
            _driverLogChannel = DriverContext.Current == null ? SupervisorLog.GetNamedChannel("Driver.Node") : DriverContext.Current.Container.Resolve<IDriverLogger>().GetChannel("Driver.Node");
		}

		INodeModifier INodeModifier.SetPropertyData(Object configuration)
		{
			// A null configuration leaves the recorded type and values unchanged.
			if (configuration == null) return this;

			ConfigurationType = configuration.GetType();

			// Now get a list of properties.
			var properties = ConfigurationType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
			// Only public instance properties with both a getter and a setter are captured. Values
			// are read now, so reassigning a property on the object afterwards is not seen.
			foreach (var prop in properties.Where(p => p.CanRead && p.CanWrite))
			{
				// Repeated calls overwrite the stored value for a property that is already
				// recorded instead of adding it twice.
				if (PropertyDataListing.ContainsKey(prop))
				{
					PropertyDataListing[prop] = prop.GetValue(configuration);
				}
				else
				{
					PropertyDataListing.Add(prop, prop.GetValue(configuration));
				}
			}

			return this;
		}

		/// <summary>
		/// Reading this property has a side effect: it turns off name correction. MarkDeleted and
		/// MarkDirty below work the same way for their flags.
		/// </summary>
		INodeModifier INodeModifier.DoNotCorrectNodeName
		{
			get
			{
				this.ValidateNodeName = false;
				return this;
			}
		}

		INodeModifier INodeModifier.MarkDeleted
		{
			get
			{
				this.IsDeleted = true;
				return this;
			}
		}

		INodeModifier INodeModifier.MarkDirty
		{
			get
			{
				this.IsDirty = true;
				return this;
			}
		}
		
		IVersionedNodeIdentifier INodeModifier.Commit()
		{
			return this.DoCommit();
		}

		INodeDetailModifier INodeModifier.Details => this;

		INodeModifier INodeModifier.ChangeParent(INodeIdentifier parentNode)
		{
			// Only stored here; Insert does not read it and always uses _parentPk.
			this.NewParentNode = parentNode;
			return this;
		}

		protected void SetDetailProperty(PropertyInfo pInfo, Object value)
		{
			// The value is captured in a closure and assigned later, once Insert has created the
			// NodeDetails object.
			this.DetailListing.Add(obj => pInfo.SetValue(obj, value));
		}

		INodeDetailModifier INodeDetailModifier.Set(Expression<Func<IEditableUnisonNodeDetail, Int32>> prop, Int32 value)
		{
			this.SetDetailProperty(PropertyHelper.FindProperty(prop), value);
			return this;
		}

		INodeDetailModifier INodeDetailModifier.Set(Expression<Func<IEditableUnisonNodeDetail, UnisonNodeInstanceFlags>> prop, UnisonNodeInstanceFlags value)
		{
			this.SetDetailProperty(PropertyHelper.FindProperty(prop), value);
			return this;
		}

		INodeDetailModifier INodeDetailModifier.Set(Expression<Func<IEditableUnisonNodeDetail, String>> prop, String value)
		{
			this.SetDetailProperty(PropertyHelper.FindProperty(prop), value);
			return this;
		}

		protected INodeEssence DoCommit()
		{
			// When we just have been let loose on a node with no properties set, and we are actually trying to make it dirty, then that's easy.   Just mark it dirty and we are done.  
			// This has nothing to do with defaults or read only etc.
			if (ConfigurationType == null && IsDirty && _nodePk > 0) return MarkAsDirty();

			// Otherwise continue on and do our thing with the node layout appropriately - (only marking dirty id this is an update NOT an insert.)
			if (!DetailListing.Any() && !PropertyDataListing.Any() && NewParentNode == null && !IsDeleted
				&& this.IsDirty && _nodePk > 0)
			{
				return MarkAsDirty();
			}

			// A key of zero or less always leads to Insert; if IsDeleted is set, Insert returns
			// null without writing.
			if (_nodePk <= 0) return this.Insert();
			return this.Update();
		}

		private INodeEssence MarkAsDirty()
		{
			using (var dataContext = this._unisonDataContextFactory.NewContext())
			{
				// The context marks the node; it is then read back so the caller gets its essence,
				// or null if no node has that key.
				dataContext.MarkAsDirty(_nodePk);

				var result = dataContext.Nodes.FirstOrDefault(n => n.Pk == _nodePk);
				return result?.ExtractEssence();
			}
		}

		private INodeEssence Insert()
		{
			Model.Entities.Node node = null;

			using (var dataContext = this._unisonDataContextFactory.NewContext())
			{
				if (this.IsDeleted) return null;

				var parentNode = dataContext.Nodes.FirstOrDefault(n => n.Pk == this._parentPk);
				// Insert returns null rather than throwing when the parent is missing or deleted,
				// and when the configuration type has no node type key.
				if (parentNode == null || parentNode.IsDeleted) return null;

				// Get nodeType Key
				var resolvedType = _unisonNodeTypeResolver.ResolveKeyFromType(ConfigurationType);
				if (!resolvedType.HasValue) return null;

				// Get detail
				NodeDetails nodeDetails = new NodeDetails();
				// Replays each recorded Set, in call order, onto fresh details.
				DetailListing.ForEach(changer => changer.Invoke(nodeDetails));

				// If no name provided then use the Type Name
				if (String.IsNullOrEmpty(nodeDetails.Name))
				{
					// First throws if no node type row has the resolved key.
					var nodeType = dataContext.NodeTypes.First(nt => nt.Pk == resolvedType.Value);
					nodeDetails.Name = nodeType.Name;
				}

				// Correct name
				if (ValidateNodeName)
				{
					// Renames of existing siblings may be saved inside PrepareName, before this
					// node is added to the context.
					nodeDetails.Name = this.PrepareName(dataContext, nodeDetails.Name);
				}

				// Device and segmentation profile are copied from the parent; FullName and
				// TreePath start empty.
				node = new Model.Entities.Node
				{
					Name = nodeDetails.Name,
					Label = nodeDetails.Label,
					Description = nodeDetails.Description,
					DesignerGroup = nodeDetails.DesignerGroup,
					FullName = String.Empty,
					TreePath = String.Empty,
					ParentFk = parentNode.Pk,
					DeviceFk = parentNode.DeviceFk,
					SegmentationProfileFk = parentNode.SegmentationProfileFk,
					NodeTypeFk = resolvedType.Value,
					Enabled = true,
					NodeFlags = (int) nodeDetails.NodeFlags
				};

				dataContext.Nodes.Add(node);
				// Saving here gives the node its key, so the relation and reference helpers below
				// run their lookups for existing rows and status setup can use node.Pk.
				dataContext.SaveChanges();

				// Every property the type describes is processed, whether it was supplied or not;
				// a property that was not supplied gets a null value.
				foreach (var propertyKey in _unisonNodeTypeResolver.PropertyDescriptionInfosForType(ConfigurationType))
				{
					var serialiser = _unisonNodeTypeResolver.ResolvePropertySerialserFromPropertyInfo(propertyKey);

					// Matched with IsEquivalent rather than a dictionary lookup, because the
					// described PropertyInfo need not be the same object as the one captured from
					// the configuration.
					var providedKey = this.PropertyDataListing.Keys.FirstOrDefault(k => k.IsEquivalent(propertyKey));
					var propertyValue = providedKey != null ? PropertyDataListing[providedKey] : null;
					var relation = _unisonNodeTypeResolver.PropertyRelationData(propertyKey);

					if (relation != null)
					{
						var resolvedKey = _unisonNodeTypeResolver.ResolvePropertyId(propertyKey);
						
						if (!resolvedKey.HasValue) continue;

						// A many relationship serialises each element of the collection; a single
						// relationship serialises the value, null included, to one string.
						var propertyValues = relation.IsAManyRelationship
							? CollectionPropertyHelper.ReadCollectionFromPropertyValue(propertyKey, propertyValue).Select(obj => serialiser(obj)).ToList()
							: new List<String> { serialiser(propertyValue) };

						BuildNodeRelations(dataContext, relation, node, resolvedKey.Value,
							propertyValues);
					}
					else if (_unisonNodeTypeResolver.PropertyScheduleData(propertyKey) != null)
					{
						// We are linking to a schedule .... 
						var paramDescKey = _unisonNodeTypeResolver.ResolvePropertyId(propertyKey);

						if (!paramDescKey.HasValue) continue;

						var scheduleKey = this._scheduleIdResolver.ResolvePk(propertyValue);
						if (!scheduleKey.HasValue) continue;

						// Settings holds the schedule key as an invariant-culture string, so key
						// 42 is stored as "42".
						this.CreateOrUpdateRelation(dataContext, node, scheduleKey.Value,
							RelationGlobalType.ManyToLocal, paramDescKey.Value, scheduleKey.Value.ToString(CultureInfo.InvariantCulture));
					}
					else if (_unisonNodeTypeResolver.PropertyCardProfileData(propertyKey) != null)
					{
						// We are linking to a card profile....
						var propertyCardProfile = _unisonNodeTypeResolver.PropertyCardProfileData(propertyKey);
						var paramDescKey = _unisonNodeTypeResolver.ResolvePropertyId(propertyKey);

						if (paramDescKey == null) continue;

						// Resolved card profile keys that are null or not positive are dropped;
						// BuildNodeReferences then checks the rest against existing rows.
						var cpKeys = (propertyCardProfile.IsAManyRelationship
							? CollectionPropertyHelper.ReadCollectionFromPropertyValue(propertyKey, propertyValue)
								.Select(obj => _cardProfileIdResolver.ResolvePk(obj)).ToList() // if we are a many relationship there's a collection
							: new List<int?>
							{
								this._cardProfileIdResolver.ResolvePk(propertyValue)
							}).Where(v => v != null && v.Value > 0).Select(v => v.Value).ToList();
						this.BuildNodeReferences<CardProfile>(dataContext, node, paramDescKey.Value, cpKeys); 
					}
					else
					{
						var paramDescKey = _unisonNodeTypeResolver.ResolveKeyFromPropertyInfo(propertyKey);
						if (paramDescKey == null) continue;

						// A property with no supplied value falls back to its default.
						if (propertyValue == null) propertyValue = _unisonNodeTypeResolver.ResolvePropertyDefaultFromPropertyInfo(propertyKey);
						// serialise in a type safe way - but serializers are globally registered, so you should
						// be able to serialise any object to and from a string
						string param = (propertyValue as string ?? serialiser(propertyValue));

						var paramObj = new NodeParam
						{
							NodeTypeParamDesc_fk = _unisonNodeTypeResolver.ResolveKeyFromPropertyInfo(propertyKey).Value,
							Node = node,
							Value = param
						};
						dataContext.NodeParams.Add(paramObj);
					}
				}

				// One save writes all parameters, relations and references added in the loop.
				dataContext.SaveChanges();
			}

			// Status setup runs after the context is disposed, through the factory, using the key
			// from the first save.
			StatusSetupProvider.InitSetup(_unisonDataContextFactory, node.Pk).PerformStatusSetup();

			return node.ExtractEssence();
		}

		private String PrepareName(IUnisonDataContext ctx, String proposedName)
		{
			// Siblings are tracked entities of ctx, so the rename handler can change one and save
			// it through the same context.
			var siblings = (from n in ctx.Nodes
				where n.ParentFk == this._parentPk && !n.IsDeleted && n.Pk != this._nodePk
				select n).ToList();

			NodeNameValidator validator = new NodeNameValidator();
			validator.InitialiseForParent(siblings.Select(n => n.Name));
			// When the validator renames an existing sibling, that sibling is updated and saved at
			// once; First throws if no sibling has the original name.
			validator.OnExistingNameChanged += (o, a) =>
				{
					// Update the siblings so that we don't do this one again.
					var sibling = siblings.First(n => n.Name == a.OriginalName);

					// We update the Names.
					sibling.Name = a.NewName;
					ctx.SaveChanges();
				};

			return validator.ValidateAndCaptureName(proposedName);
		}
	}
}
