/*
 * Links a node, while it is being written, to other nodes found by a property value and to rows of
 * other tables found by primary key. BuildNodeRelations passes each serialised value to
 * LocateTarget, which searches one subtree of the node's tree path, and then to
 * CreateOrUpdateRelation. BuildNodeReferences checks keys against a sorted per-type key list
 * cached on the modifier before calling CreateOrUpdateReference. Both create helpers only add
 * entities to the supplied context, so nothing is written until the caller saves, and they return
 * a key only for a matching row that already exists.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Driver.Core;
using Solrovia.Unison.Driver.Status.Engine;
using Solrovia.Unison.Model;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.Node.Modifier
{
	internal partial class NodeModifier
	{
		private IEnumerable<int> BuildNodeRelations(IUnisonDataContext ctx, INodeRelationDecoration relation, Model.Entities.Node node, Int32 sourceParamId, IEnumerable<string> sourceValues)
		{
			// Only keys of relations that already existed are collected, because a newly added
			// relation returns null from CreateOrUpdateRelation.
			List<int> touchedRelations = new List<int>();
			foreach (String value in sourceValues)
			{
				// Locate the target
				var target = LocateTarget(ctx, node, relation, value);
				// A value with no target, or with more than one candidate, is skipped without
				// error.
				if (target == null) continue;

				var r = CreateOrUpdateRelation(ctx, node, target.Pk, relation.RelationType, sourceParamId, value);

				if (r != null) touchedRelations.Add(r.Value);
			}
			
			return touchedRelations;
		}

		private Model.Entities.Node LocateTarget(IUnisonDataContext ctx, Model.Entities.Node parent, INodeRelationDecoration relation, String propertyValue)
		{
			var commonTreePath = string.Empty;
			string[] parts = parent.TreePath.Split('/').Where(s => !string.IsNullOrEmpty(s)).ToArray();
			// The search root is the node's path minus ParentLevel trailing segments, never fewer
			// than one: path "a/b/c" with ParentLevel 1 gives "a/b", and ParentLevel 5 gives
			// keepLevels -2, raised to 1, so "a".
			int keepLevels = parts.Length - relation.ParentLevel;
			if (keepLevels <= 0) keepLevels = 1; 

			commonTreePath = string.Join("/", parts.Take(keepLevels));

			var subTypes = _unisonNodeTypeResolver.ResolveSubclasses(relation.TargetType);
			// Each subclass of the target type is tried in turn, and the first one with exactly
			// one match wins.
			foreach (var configurationType in subTypes)
			{
				if (_unisonNodeTypeResolver.ResolveKeyFromType(configurationType) == null) continue;

				var descProperty  = _unisonNodeTypeResolver.PropertyDescriptionInfosForType(configurationType).FirstOrDefault(p => p.Name == relation.TargetPropertyName);
				var paramKey = _unisonNodeTypeResolver.ResolveKeyFromPropertyInfo(descProperty);

				// Requiring the root itself or the root plus "/" as a prefix keeps a sibling path
				// such as "a/bc" out when the root is "a/b".
				var finder = ctx.NodeParams.Where(np => np.NodeTypeParamDesc_fk == paramKey && np.Value == propertyValue && !np.IsDeleted &&
														(np.Node.TreePath == commonTreePath || np.Node.TreePath.StartsWith(commonTreePath + "/"))).Select(np => np.Node).ToList();
				if (finder.Count == 0) continue;

				// Several matches are ambiguous, so no target is returned and later subclasses are
				// not tried.
				if (finder.Count > 1) return null;

				if (finder.Count == 1) return finder[0];
			}

			return null;
		}

		private int? CreateOrUpdateRelation(IUnisonDataContext dataContext, Model.Entities.Node source, int targetPk, RelationGlobalType globalType, int paramId, String setting)
		{
			// A source that has not been saved (Pk of zero or less) cannot own rows yet, so the
			// lookup is skipped. The match includes Settings, so the same target with a different
			// value yields a second relation.
			if (source.Pk > 0)
			{
				var alreadyExisting = dataContext.NodeRelations.FirstOrDefault(r => r.OwnerNodeFk == source.Pk && r.TargetNodeFk == targetPk &&
																					r.LocalType == paramId && r.GlobalType == (int)globalType && r.Settings == setting && !r.IsDeleted);
				if (alreadyExisting != null) return alreadyExisting.Pk;
			}

			// OwnerNode is set through the navigation property, so the foreign key is filled in
			// when the context saves, even for an unsaved source.
			NodeRelation modification = new NodeRelation
			{
				OwnerNode = source,
				TargetNodeFk = targetPk,
				LocalType = paramId,
				GlobalType = (int)globalType,
				Settings = setting
			};
			dataContext.NodeRelations.Add(modification);

			return null;
		}

		private IEnumerable<int> BuildNodeReferences<T>(IUnisonDataContext ctx, Model.Entities.Node node, Int32 sourceParamId, IEnumerable<int> referencePks)
			where T : class, IKey, IMarkDeleted
		{
			List<int> touchedReferences = new List<int>();

			// Valid keys of T are loaded once per modifier and sorted so that BinarySearch works.
			// Rows added or deleted afterwards are not seen by this instance, and ToList before
			// Where reads the whole set and filters it in memory.
			if (!_existingKeys.ContainsKey(typeof(T)))
			{
				var keys = ctx.Set<T>().ToList().Where(e=> !e.IsDeleted).Select(e => e.Pk).ToList();
				keys.Sort();
				_existingKeys.Add(typeof(T), keys);
			}

			string tableName = Model.TableTracker.TableNames.ByType(typeof(T));
			foreach (var key in referencePks)
			{
				// BinarySearch returns a negative number when the key is not in the list.
				if (_existingKeys[typeof(T)].BinarySearch(key) < 0) continue; // skip invalid keys

				var touchedKey = CreateOrUpdateReference(ctx, node, sourceParamId, tableName, key);
				if (touchedKey != null) touchedReferences.Add(touchedKey.Value);
			}

			return touchedReferences;
		}

		private int? CreateOrUpdateReference(IUnisonDataContext dataContext, Model.Entities.Node source, 
			Int32 sourceParamId, String referenceTable, Int32 referencePk)
		{
			if (source.Pk > 0)
			{
				// Same duplicate check as for relations, matched on owner, parameter, table and
				// key among rows that are not deleted.
				var alreadyExisting = dataContext.NodeReferences.FirstOrDefault(r => r.OwnerNode_fk == source.Pk &&
																					r.LocalType == sourceParamId &&
																					r.ReferenceTable == referenceTable &&
																					r.ReferencePK == referencePk && !r.IsDeleted);
				if (alreadyExisting != null) return alreadyExisting.Pk;
			}

			NodeReference modification = new NodeReference
			{
				Node = source,
				LocalType = sourceParamId,
				ReferenceTable = referenceTable,
				ReferencePK = referencePk,
				Settings = string.Empty
			};
			dataContext.NodeReferences.Add(modification);

			return null;
		}
	}
}
