/*
 * Builds a typed node object from stored node rows. It creates an instance of the class registered
 * for the node's type key, fills plain parameters through the base class, then fills relation and
 * card-profile reference properties, and wraps the result in a generic UnisonNode that carries the
 * row's identity and metadata. Relation and reference properties are matched through the schema's
 * property decorations, and stored ids become values through the schedule and card-profile
 * resolvers. A failure while building returns null instead of throwing, and a failure on one
 * property only skips that property.
 */
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Common.Schema.Decoration;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Driver.Node;
using System;
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Driver.IdResolvers;

namespace Solrovia.Unison.Driver.Loading
{
    internal class UnisonNodeCreator : UnisonTypeCreator, IUnisonNodeCreator
    {
        #region UnisonNodeCreator.RelationValue

        /// <summary>
        /// Carries one relation row after filtering. ParamDescId holds the row's LocalType, which
        /// is matched against a decoration's PropertyId, and SerializedValue holds its Settings
        /// text.
        /// </summary>
        private class RelationValue
        {
            public int ParamDescId { get; set; }
            public string SerializedValue { get; set; }
        }

        #endregion

        #region UnisonNodeCreator.ReferenceValue

        /// <summary>
        /// Carries one reference row. Only rows whose TargetTable is the card-profile table are
        /// used, and their TargetKey is resolved to a card profile.
        /// </summary>
        private class ReferenceValue
        {
            public int ParamDescId { get; set; }
            public string TargetTable { get; set; }
            public int TargetKey { get; set; }
        }

        #endregion

        /// <summary>
        /// Searched for each relation or reference property to find the decoration for the
        /// instance's type and that property.
        /// </summary>
        private readonly DriverSchema _schema;
        private readonly IIdResolver _scheduleIdResolver;
        private readonly IIdResolver _cardProfileIdResolver;

        /// <summary>
        /// When true, silences the messages logged by CreateNode, PopulateRelations and
        /// PopulateReferences. Warnings from the base class's PopulateParameters are still logged.
        /// Starts false.
        /// </summary>
        public bool InstallMode { get; set; }

        /// <summary>
        /// The type resolver is passed to the base class, where it becomes Resolver and drives both
        /// activation and property lookup.
        /// </summary>
        public UnisonNodeCreator(
            UnisonNodeTypeResolver typeResolver, 
            DriverSchema schema, 
            IScheduleIdResolver scheduleIdResolver, 
            ICardProfileIdResolver cardProfileIdResolver, 
            IDriverLogger logger) 
            : base(typeResolver, logger)
        {
            _schema = schema;
            _scheduleIdResolver = scheduleIdResolver;
            _cardProfileIdResolver = cardProfileIdResolver;
            InstallMode = false;
        }

        /// <summary>
        /// Returns null if any step of building the instance fails, so callers must check the
        /// result. All three row lists must be non-null, because they are filtered and counted.
        /// </summary>
        public UnisonNode CreateNode(Solrovia.Unison.Model.Entities.Node theNode, List<NodeParam> theNodeParams, List<NodeRelation> theNodeRelations, List<NodeReference> theNodeReferences)
        {
            object instance = null;
            UnisonNode result;

            try
            {
                // Yields null when the node type key has no registered type. The next populate
                // call then throws on instance.GetType(), and the catch reports that as missing
                // node type details.
                instance = ActivateInstance(theNode.NodeTypeFk);
                // A live node is built from its non-deleted child rows only, so removed parameters
                // fall back to their defaults.
                if (theNode.IsDeleted == false)
                {
                    PopulateParameters(
                        instance, 
                        theNodeParams.Where(p => p.IsDeleted == false)
                            .Select(np => new PropertyValue
                                      { 
                                          ParamDescKey = np.NodeTypeParamDesc_fk, 
                                          SerializedValue = np.Value
                                      }).ToList());
                    PopulateRelations(
                        instance, 
                        theNodeRelations.Where(r => r.IsDeleted == false)
                            .Select(nr => new RelationValue
                                      {
                                          ParamDescId = nr.LocalType, 
                                          SerializedValue = nr.Settings                          
                                      }).ToList());
                    PopulateReferences(
                        instance, 
                        theNodeReferences.Where(r => r.IsDeleted == false)
                            .Select(nr => new ReferenceValue
                                      {
                                          ParamDescId = nr.LocalType,
                                          TargetTable = nr.ReferenceTable,
                                          TargetKey = nr.ReferencePK
                                      }).ToList());
                }
                else
                {
                    // For a deleted node, only rows newer than the node's own version are applied,
                    // whatever their deleted flag. For example, with node version 10, a parameter
                    // at version 12 is used and one at version 9 is ignored.
                    PopulateParameters(
                        instance, 
                        theNodeParams.Where(p => p.Version > theNode.Version)
                            .Select(np => new PropertyValue
                                      {
                                          ParamDescKey = np.NodeTypeParamDesc_fk, 
                                          SerializedValue = np.Value
                                      }).ToList());
                    PopulateRelations(
                        instance, 
                        theNodeRelations.Where(r => r.Version > theNode.Version && string.IsNullOrEmpty(r.Settings) == false)
                            .Select(nr => new RelationValue 
                                      {
                                          ParamDescId = nr.LocalType,
                                          SerializedValue = nr.Settings
                                      }).ToList());
                    PopulateReferences(
                        instance, 
                        theNodeReferences.Where(r => r.Version > theNode.Version)
                            .Select(nr => new ReferenceValue
                                      { 
                                          ParamDescId = nr.LocalType,
                                          TargetTable = nr.ReferenceTable,
                                          TargetKey = nr.ReferencePK      
                                      }).ToList());
                }
            }
            catch (Exception ex)
            {
                if (InstallMode == false)
                {
                    // A null reference with no instance means activation found no type for the
                    // key, so it is reported at Info level rather than as a warning.
                    if (ex is NullReferenceException && instance == null)
                    {
                        DriverLogChannel.Info(string.Format("Failed to load {0} Node <{1}> ({2}) as Node Type details are missing", (theNode.IsDeleted ? "deleted" : string.Empty), theNode.Pk, theNode.Name));
                    }
                    else
                    {
                        DriverLogChannel.Warning("Failed to create a UnisonNode from the supplied details (Node PK: " + theNode.Pk.ToString() + ", Name: " + theNode.Name + ")", ex);
                    }
                }

                // Returning here also skips the wrapping below, which would fail on a null
                // instance.
                return null;
            }

            // Wraps the instance in UnisonNode<T> closed over the instance's runtime type and
            // passes the instance to that type's constructor, so the wrapper is typed by the
            // activated class rather than by object.
            var newInstance = (UnisonNode) Activator.CreateInstance(typeof (UnisonNode<>).MakeGenericType(instance.GetType()), instance);
            newInstance.Name = theNode.Name;
            newInstance.Pk = theNode.Pk;
            newInstance.DeviceFk = theNode.DeviceFk;
            newInstance.TreePath = theNode.TreePath;
            // A missing ParentFk leaves Parent null.
            newInstance.Parent = theNode.ParentFk.HasValue ? new NodeIdentifier(theNode.ParentFk.Value) : null;
            newInstance.IsDeleted = theNode.IsDeleted;
            newInstance.CreateVersion = theNode.CreateVersion;
            newInstance.Label = theNode.Label;
            newInstance.Description = theNode.Description;
            newInstance.DesignerGroup = theNode.DesignerGroup;
            newInstance.Enabled = theNode.Enabled;
            newInstance.NodeFlags = (UnisonNodeInstanceFlags) theNode.NodeFlags;

            // We want to take the highest version number as the node version so that if one of these
            // child parameters has a more recent version, the node's version property will update as 
            // well.
            newInstance.Version = theNode.Version;
            // The Count checks are needed because Max throws on an empty sequence. These lists are
            // unfiltered, so deleted child rows also raise the version. For example, node version
            // 5 with parameter rows up to 7 and reference rows up to 6 gives a version of 7.
            if (theNodeParams.Count > 0)
            {
                newInstance.Version = Math.Max(
                    newInstance.Version,
                    theNodeParams.Max(np => np.Version));
            }
            if (theNodeRelations.Count > 0)
            {
                newInstance.Version = Math.Max(
                    newInstance.Version,
                    theNodeRelations.Max(nr => nr.Version));
            }
            if (theNodeReferences.Count > 0)
            {
                newInstance.Version = Math.Max(
                    newInstance.Version,
                    theNodeReferences.Max(nr => nr.Version));
            }

            return newInstance;
        }

        /// <summary>
        /// For each described property of the instance's type, a schedule property takes one
        /// schedule from its matching relation row. Any other relation property takes all matching
        /// rows, deserialised. A failure on one property is logged and skipped, and the remaining
        /// properties are still filled.
        /// </summary>
        private void PopulateRelations(object instance, List<RelationValue> values)
        {
            var properties = Resolver.PropertyDescriptionInfosForType(instance.GetType());
            foreach (var property in properties)
            {
                if (Resolver.PropertyScheduleData(property) != null)
                {
                    try
                    {
                        // First throws if the schema has no decoration for the instance type, and
                        // the catch turns that into a skipped property.
                        var scheduleDecoration = ((NodeTypePropertyDecorationRepository)_schema.NodeTypeRepository.Decorations
                            .First(d => d.DecoratedType == instance.GetType())
                            .Property(property.Name)).MainDecoration;
                        var paramId = scheduleDecoration.PropertyId;
                        // Only the first relation row with the property's id is used. Its Settings
                        // must parse as an integer schedule key, otherwise the property keeps its
                        // current value. For example, Settings "42" resolves schedule key 42
                        // through the schedule resolver.
                        var threatSettings = values.FirstOrDefault(d => d.ParamDescId == paramId);
                        int scheduleFk;
                        if (threatSettings != null && int.TryParse(threatSettings.SerializedValue, out scheduleFk))
                        {
                            var value = _scheduleIdResolver.ResolveId(scheduleFk);
                            property.SetValue(instance, value);
                        }
                    }
                    catch (Exception e)
                    {
                        if (InstallMode == false)
                        {
                            DriverLogChannel.Warning("Could not initialise Schedule Relation Property <" + property.Name + "> - skipping", e);
                        }
                    }
                }
                else
                {
                    var propertyAttribute = Resolver.PropertyRelationData(property);
                    if (propertyAttribute != null)
                    {
                        try
                        {
                            var relationDecoration = ((NodeTypePropertyDecorationRepository)_schema.NodeTypeRepository.Decorations
                                .First(d => d.DecoratedType == instance.GetType())
                                .Property(property.Name)).MainDecoration;
                            var paramId = relationDecoration.PropertyId;
                            var deserialiser = relationDecoration.Deserialize;
                            // Every matching row is deserialised, so a many-relationship receives
                            // all of them. A list with no rows is still passed on.
                            var value = values
                                .Where(d => d.ParamDescId == paramId)
                                .Select(rv => deserialiser(rv.SerializedValue))
                                .ToList();
                            // Only single relationships get a default from the decoration.
                            // Many-relationships pass null, and SetRelationValue decides how the
                            // list is applied.
                            var defaultValue = propertyAttribute.IsAManyRelationship ? null : relationDecoration.DeserialisedDefaultValue();

                            property.SetRelationValue(instance, propertyAttribute, value, defaultValue);
                        }
                        catch (Exception e)
                        {
                            if (InstallMode == false)
                            {
                                DriverLogChannel.Warning("Could not initialise Relation Property <" + property.Name + "> - skipping", e);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills only card-profile properties. Schedule and other relation properties are left to
        /// PopulateRelations, and plain parameters to the base class.
        /// </summary>
        private void PopulateReferences(object instance, List<ReferenceValue> values)
        {
            var properties = Resolver.PropertyDescriptionInfosForType(instance.GetType());
            foreach (var property in properties)
            {
                var propertyAttribute = Resolver.PropertyCardProfileData(property);
                if (propertyAttribute != null)
                {
                    try
                    {
                        var relationDecoration = ((NodeTypePropertyDecorationRepository)_schema.NodeTypeRepository.Decorations
                            .First(d => d.DecoratedType == instance.GetType())
                            .Property(property.Name)).MainDecoration;
                        var paramId = relationDecoration.PropertyId;
                        // Rows that point at any other table are ignored even if their id matches.
                        // Each remaining TargetKey is resolved by the card-profile resolver, so a
                        // property with two matching rows receives two resolved values.
                        var value = values
                            .Where(v => v.TargetTable == Solrovia.Unison.Model.TableTracker.TableNames.CardProfile && v.ParamDescId == paramId)
                            .Select(rv => _cardProfileIdResolver.ResolveId(rv.TargetKey))
                            .ToList();
                        // As with relations, only a single relationship falls back to the
                        // decoration's deserialised default.
                        var defaultValue = propertyAttribute.IsAManyRelationship ? null : relationDecoration.DeserialisedDefaultValue();
                        
                        property.SetRelationValue(instance, propertyAttribute, value, defaultValue);
                    }
                    catch (Exception e)
                    {
                        if (InstallMode == false)
                        {
                            DriverLogChannel.Warning("Could not initialise Card Profile Relation Property <" + property.Name + "> - skipping", e);
                        }
                    }
                }
            }
        }
    }
}
