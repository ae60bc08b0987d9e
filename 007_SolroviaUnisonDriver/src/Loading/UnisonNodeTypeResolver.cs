/*
 * Builds the cache that maps node type keys to decorated classes, and their properties to
 * parameter descriptions. InitialiseCache first registers a class for each loaded node type that
 * has a matching schema decoration. It then walks the registered keys to add property entries, so
 * the first loop must finish before the second starts. A missing decoration or parameter
 * description is logged and skipped, at Info level while a migration runs and at Error level
 * otherwise. The method returns the resolver itself, so it can be chained after construction.
 */
using System;
using System.Linq;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Common.Schema.Decoration;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Model;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.Loading
{
    internal class UnisonNodeTypeResolver : UnisonTypeResolver
    {
        public UnisonNodeTypeResolver InitialiseCache(IUnisonDataContextFactory unisonDataContextFactory, DriverSchema configuration, bool migrationRunning = false)
        {
            // The context is disposed at the end of the block, and both the node types and their
            // parameter descriptions are read inside it.
            using (var context = unisonDataContextFactory.NewContext())
            {
                // Loads the non-deleted node types for this device type, excluding the ConfigSchedule category.
                var types = context.NodeTypes.Where(n => n.DeviceType.DeviceTypeID == configuration.Id 
                    && n.Category != (int)NodeTypeCategory.ConfigSchedule
                    && n.IsDeleted == false)
                    .ToList();
                foreach (var nodeType in types)
                {
                    var nextType = nodeType;
                    // Decorations are matched on NodeTypeId, but the class is registered under the
                    // row's Pk. For example, a row with Pk 12 and NodeTypeId 40 maps key 12 to the
                    // class whose decoration has NodeTypeId 40.
                    var foundType = configuration.NodeTypeRepository.Decorations
                        .Where(d => d.Decoration.NodeTypeId == nextType.NodeTypeId)
                        .Select(d => d.DecoratedType)
                        .FirstOrDefault();
                    // A node type without a decorated class is not registered, so it gets no
                    // property entries in the second pass.
                    if (foundType == null)
                    {
                        if (migrationRunning)
                        {
                            SupervisorLog.Info("Migration try to correct the fault: "+
                                "Can not locate configuration details for Node Type <" + nodeType.Name + "> (pk: " + nodeType.Pk.ToString() + ")", "InitialiseCache");
                        }
                        else
                        {
                            SupervisorLog.Error("Can not locate configuration details for Node Type <" + nodeType.Name + "> (pk: " + nodeType.Pk.ToString() + ")", "InitialiseCache");
                        }
                    }
                    else
                    {
                        AddTypeEntry(nodeType.Pk, foundType);
                    }
                }

                // The second pass adds property entries for each registered type key.
                foreach (var thisTypeKey in TypeKeys())
                {
                    var thisType = ResolveTypeFromKey(thisTypeKey);
                    // Parameter descriptions are gathered from all loaded types, then narrowed to
                    // this key, keeping only the non-deleted ones.
                    var typeDescriptions = types.SelectMany(type => type.NodeTypeParamDescs).Where(p => p.NodeType_fk == thisTypeKey && p.IsDeleted == false).ToList();

                    var decoration = configuration.NodeTypeRepository.Decorations.FirstOrDefault(d => d.DecoratedType == thisType);
                    foreach (var propertyName in decoration.PropertyNames())
                    {
                        var propertyDetailsRepo = (NodeTypePropertyDecorationRepository)decoration.Property(propertyName);
                        int? paramId = null;
                        if (propertyDetailsRepo.IsNodeRelation == false)
                        {
                            // A plain property links the decoration's PropertyId to a
                            // description's DescID and stores that description's Pk as paramId.
                            // For example, PropertyId 3 matching a description with DescID 3 and
                            // Pk 881 gives paramId 881.
                            var typeDescription = typeDescriptions.FirstOrDefault(p => p.DescID == propertyDetailsRepo.MainDecoration.PropertyId);
                            if (typeDescription == null)
                            {
                                if (migrationRunning)
                                {
                                    SupervisorLog.Info("Migration try to correct the fault: "+
                                        "Can not locate NodeTypeParamDesc for Property <" + propertyDetailsRepo.MainDecoration.Property.Name + "> on <" + propertyDetailsRepo.MainDecoration.Property.ReflectedType.Name + "> (Id: " + propertyDetailsRepo.MainDecoration.PropertyId.ToString() + ")", "InitialiseCache");
                                }
                                else
                                {
                                    SupervisorLog.Error("Can not locate NodeTypeParamDesc for Property <" + propertyDetailsRepo.MainDecoration.Property.Name + "> on <" + propertyDetailsRepo.MainDecoration.Property.ReflectedType.Name + "> (Id: " + propertyDetailsRepo.MainDecoration.PropertyId.ToString() + ")", "InitialiseCache");
                                }
                                // A property with no matching description gets no entry at all,
                                // rather than an entry without a parameter id.
                                continue;
                            }
                            paramId = typeDescription.Pk;
                        }
                        // Node relation properties reach here with a null paramId, because no
                        // description lookup is done for them.
                        AddPropertyEntry(
                            thisTypeKey,
                            paramId,
                            propertyDetailsRepo.MainDecoration.Property,
                            propertyDetailsRepo.MainDecoration.Deserialize,
                            propertyDetailsRepo.MainDecoration.Serialize,
                            propertyDetailsRepo.MainDecoration.DefaultValue,
                            propertyDetailsRepo.NodeRelation,
                            propertyDetailsRepo.ScheduleRelation,
                            propertyDetailsRepo.CardProfileRelation,
                            propertyDetailsRepo.MainDecoration.PropertyId);
                    }
                }
            }
            return this;
        }
    }
}
