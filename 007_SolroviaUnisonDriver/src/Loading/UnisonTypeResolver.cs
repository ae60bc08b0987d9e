/*
 * Maps integer type keys to CLR types, and maps parameter keys or PropertyInfo objects to
 * per-property details: serializer, deserializer, default value, relation decorations and property
 * id. A derived class fills it through AddTypeEntry and then AddPropertyEntry. A type must be
 * registered before its properties, because AddPropertyEntry looks the type up by key. The
 * single-property resolvers go through two GetDetails overloads, which check a one-entry cache
 * before the dictionaries. Unknown keys give null or an empty list rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Support;

namespace Solrovia.Unison.Driver.Loading
{
    class UnisonTypeResolver : IUnisonTypeResolver
    {
        /// <summary>
        /// AddTypeEntry keeps this map and _typeIndex as inverses of each other.
        /// </summary>
        readonly Dictionary<int, Type> _typeCache = new Dictionary<int, Type>();
        /// <summary>
        /// Holds each type's properties in registration order. The two PropertyDescription*ForType
        /// methods read from it.
        /// </summary>
        readonly Dictionary<Type, List<ParamDetails>> _typePropertyCache = new Dictionary<Type, List<ParamDetails>>();
        readonly Dictionary<Type, int> _typeIndex = new Dictionary<Type, int>();
        readonly Dictionary<PropertyInfo, ParamDetails> _paramPropertyInfoIndex = new Dictionary<PropertyInfo, ParamDetails>();
        /// <summary>
        /// Holds only properties registered with a parameter key, so keyless properties can be
        /// reached only by PropertyInfo.
        /// </summary>
        readonly Dictionary<int, ParamDetails> _paramParamKeyIndex = new Dictionary<int, ParamDetails>();

        /// <summary>
        /// Holds one registered property. The same instance is stored in _typePropertyCache,
        /// _paramPropertyInfoIndex and, if it has a key, _paramParamKeyIndex.
        /// </summary>
        class ParamDetails
        {
            public int TypeKey { get; set; }
            public int? ParamDescKey { get; set; }
            public PropertyInfo Info { get; set; }
            public PropertyDeserializer Deserializer { get; set; }
            public PropertySerializer Serializer { get; set; }
            public object DefaultValue { get; set; }
            public INodeRelationDecoration RelationData { get; set; }
            public IScheduleRelationDecoration ScheduleData { get; set; }
            public ICardProfileRelationDecoration CardProfileData { get; set; }
            public int PropertyId { get; set; }
        }

        /// <summary>
        /// Remembers the last details found by either GetDetails overload, so repeated lookups of
        /// the same property skip the dictionaries.
        /// </summary>
        ParamDetails _cachedDetails;

        protected void AddTypeEntry(int typeKey, Type type)
        {
            // Dictionary.Add throws ArgumentException on a duplicate, so a type key or a type can
            // be registered only once.
            _typeCache.Add(typeKey, type);
            _typeIndex.Add(type, typeKey);
        }

        protected void AddPropertyEntry(
            int typeKey,
            int? paramKey,
            PropertyInfo param,
            PropertyDeserializer paramDeserializer,
            PropertySerializer paramSerializer,
            object paramDefaultValue,
            INodeRelationDecoration relationData,
            IScheduleRelationDecoration scheduleData,
            ICardProfileRelationDecoration cardprofileData,
            int propertyId
        )
        {
            var details = new ParamDetails
            {
                TypeKey = typeKey,
                ParamDescKey = paramKey,
                Info = param,
                Deserializer = paramDeserializer,
                Serializer = paramSerializer,
                DefaultValue = paramDefaultValue,
                RelationData = relationData,
                ScheduleData = scheduleData,
                CardProfileData = cardprofileData,
                PropertyId = propertyId
            };
            // This indexer throws KeyNotFoundException if AddTypeEntry has not yet registered
            // typeKey.
            var type = _typeCache[typeKey];
            if (!_typePropertyCache.ContainsKey(type))
            {
                _typePropertyCache.Add(type, new List<ParamDetails>());
            }
            _typePropertyCache[type].Add(details);
            // A PropertyInfo can be registered only once, even under a different type, because Add
            // throws on a repeat.
            _paramPropertyInfoIndex.Add(param, details);
            if (paramKey.HasValue)
            {
                _paramParamKeyIndex.Add(paramKey.Value, details);
            }
        }

        public Type ResolveTypeFromKey(int nodeTypePk)
        {
            // Returns null for an unknown key instead of throwing.
            return _typeCache.TryGetValue(nodeTypePk, out Type type) ? type : null;
        }

        public int? ResolveKeyFromType(Type configType)
        {
            return _typeIndex.TryGetValue(configType, out int key) ? (int?)key : null;
        }

        public PropertyInfo ResolvePropertyInfoFromKey(int paramKey)
        {
            var info = GetDetails(paramKey);
            if (info == null)
            {
                return null;
            }
            return info.Info;
        }

        public int? ResolveKeyFromPropertyInfo(PropertyInfo property)
        {
            var info = GetDetails(property);
            return info?.ParamDescKey;
        }

        public PropertyDeserializer ResolvePropertyDeserialiserFromKey(int paramKey)
        {
            var info = GetDetails(paramKey);
            return info?.Deserializer;
        }

        public PropertySerializer ResolvePropertySerialserFromKey(int paramKey)
        {
            var info = GetDetails(paramKey);
            return info?.Serializer;
        }

        public PropertyDeserializer ResolvePropertyDeserialiserFromPropertyInfo(PropertyInfo property)
        {
            var info = GetDetails(property);
            return info?.Deserializer;
        }

        public PropertySerializer ResolvePropertySerialserFromPropertyInfo(PropertyInfo property)
        {
            var info = GetDetails(property);
            return info?.Serializer;
        }

        public object ResolvePropertyDefaultFromKey(int paramKey)
        {
            var info = GetDetails(paramKey);
            return info?.DefaultValue;
        }

        public object ResolvePropertyDefaultFromPropertyInfo(PropertyInfo property)
        {
            var info = GetDetails(property);
            return info?.DefaultValue;
        }

        public INodeRelationDecoration PropertyRelationData(PropertyInfo property)
        {
            var info = GetDetails(property);
            return info?.RelationData;
        }

        public IScheduleRelationDecoration PropertyScheduleData(PropertyInfo property)
        {
            var info = GetDetails(property);
            return info?.ScheduleData;
        }

        public ICardProfileRelationDecoration PropertyCardProfileData(PropertyInfo property)
        {
            var info = GetDetails(property);
            return info?.CardProfileData;
        }

        public int? ResolvePropertyId(PropertyInfo property)
        {
            var detail = GetDetails(property);
            return detail?.PropertyId;
        }

        public IEnumerable<int> TypeKeys()
        {
            return _typeCache.Keys;
        }

        /// <summary>
        /// Yields parentType first, even if it is not registered. It then yields every registered
        /// type strictly derived from it, in dictionary order. IsSubclassOf is false for the type
        /// itself, so parentType is not repeated. Example: with B : A and C : B registered, asking
        /// for A yields A, then B and C.
        /// </summary>
        public IEnumerable<Type> ResolveSubclasses(Type parentType)
        {
            yield return parentType;
            foreach (var type in _typeIndex.Keys)
            {
                if (type.IsSubclassOf(parentType))
                {
                    yield return type;
                }
            }
        }

        public IEnumerable<int> PropertyDescriptionKeysForType(Type configType)
        {
            // An unregistered type gives an empty list rather than null.
            if (!_typePropertyCache.TryGetValue(configType, out List<ParamDetails> details))
            {
                return new List<int>();
            }
            // Skips keyless properties, so this list can be shorter than the one from
            // PropertyDescriptionInfosForType for the same type. ToList returns a copy, so callers
            // cannot change the cache.
            return details.Where(p => p.ParamDescKey.HasValue).Select(p => p.ParamDescKey.Value).ToList();
        }

        public IEnumerable<PropertyInfo> PropertyDescriptionInfosForType(Type configType)
        {
            if (!_typePropertyCache.TryGetValue(configType, out List<ParamDetails> details))
            {
                return new List<PropertyInfo>();
            }
            return details.Select(p => p.Info).ToList();
        }

        private ParamDetails GetDetails(PropertyInfo paramDescPropertyInfo)
        {
            // A null property returns null directly, which would otherwise make the dictionary
            // lookup throw ArgumentNullException.
            if (paramDescPropertyInfo == null)
            {
                return null;
            }

            // The field is read into a local so that the match check and the return use the same
            // entry.
            var cachedDetails = _cachedDetails;
            if (cachedDetails != null && cachedDetails.Info == paramDescPropertyInfo)
            {
                return cachedDetails;
            }
            // On a miss the cache is left as it was, so the last hit stays cached.
            if (_paramPropertyInfoIndex.TryGetValue(paramDescPropertyInfo, out var response))
            {
                _cachedDetails = response;
            }
            return response;
        }

        private ParamDetails GetDetails(int paramDescPk)
        {
            var cachedDetails = _cachedDetails;
            // This is a lifted int? comparison. A null cache, or a cached entry with no key,
            // compares false, so a keyless entry never answers a key lookup.
            if (cachedDetails?.ParamDescKey == paramDescPk)
            {
                return cachedDetails;
            }
            // A found entry replaces the cached one. The property-based overload uses the same
            // cache, so alternating key and property lookups of one property still hit it.
            if (_paramParamKeyIndex.TryGetValue(paramDescPk, out var response))
            {
                _cachedDetails = response;
            }
            return response;
        }
    }
}
