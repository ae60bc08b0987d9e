/*
 * Applies the modifier's recorded changes to one stored node through a single data context. It
 * loads the live node and handles a delete request first. Otherwise it copies the row's detail
 * fields into a NodeDetails, replays the recorded setters on it, keeps the name unique among
 * siblings and writes the fields back. Each supplied property is then sent by kind: relation and
 * schedule properties go to NodeRelations, card-profile properties to NodeReferences, and all
 * others to a NodeParam. Properties that were not supplied are left untouched.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Driver.Node.Modifier
{
	internal partial class NodeModifier
	{
		/// <summary>
		/// Applies the recorded changes to an existing, live node: deletion, a new parent, the
		/// details and the supplied properties only (others keep their stored values). Relations
		/// and references of a supplied property that are no longer wanted are marked deleted.
		/// Returns null when the node does not exist or is deleted.
		/// </summary>
		private INodeEssence Update()
		{
			using (var dataContext = this._unisonDataContextFactory.NewContext())
			{
				var node = dataContext.Nodes.FirstOrDefault(n => n.Pk == _nodePk);
				// The live check comes before the delete request, so deleting a node a second time
				// also returns null.
				if (node == null || node.IsDeleted) return null;

				// Deletion takes precedence over every other recorded change: parent, details and
				// properties are ignored and only the flag is saved.
				if (IsDeleted)
				{
					node.IsDeleted = true;
					dataContext.SaveChanges();
					return node.ExtractEssence();
				}

				// The parent is set before the name check, so the sibling query below reads
				// node.ParentFk and finds the new parent's children.
				if (NewParentNode != null) node.ParentFk = NewParentNode.Pk;

				// Seeding from the stored row means any field no setter touches keeps its stored
				// value; DeviceFk is seeded for the setters but is not written back below.
				var nodeDetails = new NodeDetails
				{
					DeviceFk = node.DeviceFk, Name = node.Name, Label = node.Label, Description = node.Description,
					DesignerGroup = node.DesignerGroup, NodeFlags = (UnisonNodeInstanceFlags) node.NodeFlags
				};
				// Setters run in recorded order, so when two of them set Name, the later one wins.
				DetailListing.ForEach(changer => changer.Invoke(nodeDetails));

				// The name is kept unique among the (new) parent's other live children; a sibling
				// holding it is renamed, as on insert.
				if (ValidateNodeName && (nodeDetails.Name != node.Name || NewParentNode != null))
				{
					// The node itself is excluded, so keeping its own name is no clash. Example:
					// siblings "Pump" and "Valve", new name "pump": the case-insensitive match
					// renames the sibling to "Pump (2)" and the node keeps "pump".
					var siblings = dataContext.Nodes.Where(n => n.ParentFk == node.ParentFk && !n.IsDeleted && n.Pk != node.Pk).ToList();
					var validator = new NodeNameValidator();
					validator.InitialiseForParent(siblings.Select(n => n.Name));
					// The handler edits the tracked sibling entity, so the sibling's new name is
					// saved together with the node.
					validator.OnExistingNameChanged += (o, a) => siblings.First(n => n.Name == a.OriginalName).Name = a.NewName;
					nodeDetails.Name = validator.ValidateAndCaptureName(nodeDetails.Name);
				}

				node.Name = nodeDetails.Name;
				node.Label = nodeDetails.Label;
				node.Description = nodeDetails.Description;
				node.DesignerGroup = nodeDetails.DesignerGroup;
				node.NodeFlags = (int) nodeDetails.NodeFlags;

				// Without a configuration type there is nothing to match against, so every
				// supplied property is skipped.
				var properties = ConfigurationType == null ? new List<System.Reflection.PropertyInfo>() : _unisonNodeTypeResolver.PropertyDescriptionInfosForType(ConfigurationType).ToList();
				foreach (var providedKey in PropertyDataListing.Keys)
				{
					// Supplied keys that match no property of the type are skipped without error.
					var propertyKey = properties.FirstOrDefault(p => p.IsEquivalent(providedKey));
					if (propertyKey == null) continue;

					var propertyValue = PropertyDataListing[providedKey];
					var serialiser = _unisonNodeTypeResolver.ResolvePropertySerialserFromPropertyInfo(propertyKey);
					var relation = _unisonNodeTypeResolver.PropertyRelationData(propertyKey);
					var propertyCardProfile = _unisonNodeTypeResolver.PropertyCardProfileData(propertyKey);

					// Relation and schedule properties share the NodeRelations rows and the same
					// clean-up, keyed by the property id stored as LocalType.
					if (relation != null || _unisonNodeTypeResolver.PropertyScheduleData(propertyKey) != null)
					{
						var paramDescKey = _unisonNodeTypeResolver.ResolvePropertyId(propertyKey);
						if (!paramDescKey.HasValue) continue;

						List<int> kept;
						if (relation != null)
						{
							// A many-relation value is read as a collection and each item is
							// serialised; a single relation serialises the one value.
							var propertyValues = relation.IsAManyRelationship
								? CollectionPropertyHelper.ReadCollectionFromPropertyValue(propertyKey, propertyValue).Select(obj => serialiser(obj)).ToList()
								: new List<String> { serialiser(propertyValue) };
							kept = BuildNodeRelations(dataContext, relation, node, paramDescKey.Value, propertyValues).ToList();
						}
						else
						{
							// An unresolved schedule leaves kept empty, so the loop below marks
							// every live relation of this property deleted.
							var scheduleKey = this._scheduleIdResolver.ResolvePk(propertyValue);
							var relationKey = scheduleKey.HasValue
								? CreateOrUpdateRelation(dataContext, node, scheduleKey.Value, RelationGlobalType.ManyToLocal, paramDescKey.Value, scheduleKey.Value.ToString(CultureInfo.InvariantCulture))
								: null;
							kept = relationKey.HasValue ? new List<int> { relationKey.Value } : new List<int>();
						}

						// The list is materialised before it is modified. Example: kept holds {5}
						// and the live rows are 5 and 7, so row 7 is marked deleted.
						foreach (var old in dataContext.NodeRelations.Where(r => r.OwnerNodeFk == node.Pk && r.LocalType == paramDescKey.Value && !r.IsDeleted).ToList())
						{
							if (!kept.Contains(old.Pk)) old.IsDeleted = true;
						}
					}
					else if (propertyCardProfile != null)
					{
						var paramDescKey = _unisonNodeTypeResolver.ResolvePropertyId(propertyKey);
						if (paramDescKey == null) continue;

						var cpKeys = (propertyCardProfile.IsAManyRelationship
							? CollectionPropertyHelper.ReadCollectionFromPropertyValue(propertyKey, propertyValue).Select(obj => _cardProfileIdResolver.ResolvePk(obj)).ToList()
							: new List<int?> { this._cardProfileIdResolver.ResolvePk(propertyValue) }).Where(v => v != null && v.Value > 0).Select(v => v.Value).ToList();
						var kept = BuildNodeReferences<CardProfile>(dataContext, node, paramDescKey.Value, cpKeys).ToList();

						foreach (var old in dataContext.NodeReferences.Where(r => r.OwnerNode_fk == node.Pk && r.LocalType == paramDescKey.Value && !r.IsDeleted).ToList())
						{
							if (!kept.Contains(old.Pk)) old.IsDeleted = true;
						}
					}
					else
					{
						var paramDescKey = _unisonNodeTypeResolver.ResolveKeyFromPropertyInfo(propertyKey);
						if (paramDescKey == null) continue;

						// A null value falls back to the property's default; string values are
						// stored as they are, without the serialiser.
						if (propertyValue == null) propertyValue = _unisonNodeTypeResolver.ResolvePropertyDefaultFromPropertyInfo(propertyKey);
						string param = (propertyValue as string ?? serialiser(propertyValue));

						var existing = dataContext.NodeParams.FirstOrDefault(np => np.Node_fk == node.Pk && np.NodeTypeParamDesc_fk == paramDescKey.Value && !np.IsDeleted);
						if (existing != null)
						{
							// An equal value is not assigned, so an unchanged parameter does not
							// modify the entity.
							if (existing.Value != param) existing.Value = param;
						}
						else
						{
							// The new row is linked through the Node navigation, not Node_fk.
							dataContext.NodeParams.Add(new NodeParam { NodeTypeParamDesc_fk = paramDescKey.Value, Node = node, Value = param });
						}
					}
				}

				dataContext.SaveChanges();
				// Marking the node dirty comes after the save and happens only when IsDirty is
				// set.
				if (IsDirty) dataContext.MarkAsDirty(node.Pk);

				return node.ExtractEssence();
			}
		}
	}
}
