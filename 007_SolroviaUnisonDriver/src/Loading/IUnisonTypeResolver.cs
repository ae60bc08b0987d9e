using System;
using System.Collections.Generic;
using System.Reflection;
using Solrovia.Unison.Common.Schema;

namespace Solrovia.Unison.Driver.Loading
{
    /// <summary>
    /// TypeResolver interface.   Provides resolution between the Unison Event/Device configuration object types
    /// and the corresponding driver schema object model.    This allows driver authors to map driver 
    /// concepts and attributes into a consitent format so they can be saved into the Unison database
    /// </summary>    
    public interface IUnisonTypeResolver
    {
        #region Event/Device
        /// <summary>
        /// Return all the device/event type keys
        /// </summary>
        IEnumerable<int> TypeKeys();

        /// <summary>
        /// Resolve the database key corresponding to the supplied type
        /// </summary>
        Type ResolveTypeFromKey(int typeKey);

        /// <summary>
        /// Return the typekey corresponding to the supplied type
        /// </summary>
        int? ResolveKeyFromType(Type configType);


        /// <summary>
        /// All known subclasses for the supplied type
        /// </summary>
        IEnumerable<Type> ResolveSubclasses(Type parentType);

        #endregion

        #region Property
        /// <summary>
        /// Unison Keys of all properties registered for this device/event type
        /// </summary>
        IEnumerable<int> PropertyDescriptionKeysForType(Type configType);

        /// <summary>
        /// PropertyInfo of all properties regsitered for this device/event type
        /// </summary>
        IEnumerable<PropertyInfo> PropertyDescriptionInfosForType(Type configType);

        /// <summary>
        /// Retrieve the property info corresponding to a database key
        /// </summary>
        PropertyInfo ResolvePropertyInfoFromKey(int paramKey);

        /// <summary>
        /// Retrieve the database key corresponding to a property info
        /// </summary>
        int? ResolveKeyFromPropertyInfo(PropertyInfo property);

        /// <summary>
        /// Retrieve the deserialiser for transformation of driver schema type object from database key
        /// </summary>
        PropertyDeserializer ResolvePropertyDeserialiserFromKey(int paramKey);

        /// <summary>
        /// Retrieve the deserialiser for transformation of driver schema type object
        /// </summary>
        PropertyDeserializer ResolvePropertyDeserialiserFromPropertyInfo(PropertyInfo property);

        /// <summary>
        /// Retrieve the serialiser for transformation of driver schema type object from database key
        /// </summary>
        PropertySerializer ResolvePropertySerialserFromKey(int paramKey);

        /// <summary>
        /// Retrieve the serialser for transformation of driver schema type object
        /// </summary>
        PropertySerializer ResolvePropertySerialserFromPropertyInfo(PropertyInfo property);

        /// <summary>
        /// Retrieve the default paramater value from database key
        /// </summary>
        object ResolvePropertyDefaultFromKey(int paramKey);

        /// <summary>
        /// Retrieve the default paramater value 
        /// </summary>
        object ResolvePropertyDefaultFromPropertyInfo(PropertyInfo property);


        /// <summary>
        /// Relation metadata for the property.
        /// </summary>
        INodeRelationDecoration PropertyRelationData(PropertyInfo property);

        /// <summary>
        /// Schedule metadata for the property.
        /// </summary>
        IScheduleRelationDecoration PropertyScheduleData(PropertyInfo property);

        /// <summary>
        /// Card profile metadata for the property.
        /// </summary>
        ICardProfileRelationDecoration PropertyCardProfileData(PropertyInfo property);

        /// <summary>
        /// Null when the property has no registered Id, as with the other nullable key lookups in
        /// this interface.
        /// </summary>
        int? ResolvePropertyId(PropertyInfo property);

        #endregion
    }
}
