using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SSMS.Schema {
    /// <summary>
    /// Holds one serializer per type that has nested types, built with those nested types as extra
    /// types.
    /// </summary>
    public static class XmlSerializerTypeCache {
        private static readonly ConcurrentDictionary<Type, XmlSerializer> _extraTypedSerializerCache = new ConcurrentDictionary<Type, XmlSerializer>();

        /// <summary>
        /// Throws for null or for object itself, since a serializer for object cannot describe the
        /// concrete members.
        /// </summary>
        public static XmlSerializer GetXMLSerializer(Type type) {
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (type == typeof(Object)) throw new ArgumentNullException(nameof(type), "The serializer is used with parameter with type <object> consider please use concrete type");

            //dont leak memory with instances for types that dont need lots of extra types
            if (type.IsGenericType || type.IsPrimitive || type.GetNestedTypes().Length == 0)
                return new XmlSerializer(type);

            //all typed not generaic not primitive instances are cached with child types except those intentionally serialized with own instances
            if (!_extraTypedSerializerCache.TryGetValue(type, out XmlSerializer xmlSerializer)) {
                // Two threads may both build a serializer for the same type; TryAdd keeps the
                // first and the other instance is only used for that one call.
                xmlSerializer = new XmlSerializer(type, type.GetNestedTypes());
                _extraTypedSerializerCache.TryAdd(type, xmlSerializer);
            }

            return xmlSerializer;
        }
    }
}
