/*
 * Helpers for null handling with property types and their serializer delegates. They check whether
 * a type can hold null, test whether one type is the Nullable form of another, and wrap
 * serializers so null maps to an empty string and back.
 */
using System;

namespace Solrovia.Unison.Common.Schema.Decoration
{
    public static class NullableUnisonPropertyExtensions
    {
        /// <summary>
        /// For example, string and int? give true, while int gives false.
        /// </summary>
        public static bool IsNullable(this Type propertyType)
        {
            if (!propertyType.IsValueType)
                return true;
            if (Nullable.GetUnderlyingType(propertyType) != null)
                return true;
            return false;
        }

        /// <summary>
        /// True only for a non-nullable value type paired with its Nullable form: int with int?
        /// gives true, while int with long?, or int? with int, gives false.
        /// </summary>
        public static bool IsNullableVariant(this Type properyType, Type candidateNullableType)
        {
            if (IsNullable(properyType))
                return false;

            if (!IsNullable(candidateNullableType))
                return false;

            return properyType == Nullable.GetUnderlyingType(candidateNullableType);
        }

        public static PropertySerializer WrapWithNullableSerialiser(this PropertySerializer baseSerializer)
        {
            return (obj) => obj == null ? string.Empty : baseSerializer(obj);
        }

        public static PropertyDeserializer WraperWithNullableDeserializer(this PropertyDeserializer baseDeserializer)
        {
            // Whitespace-only text also becomes null, so the base deserializer only sees text with
            // at least one non-space character.
            return (str) => string.IsNullOrWhiteSpace(str) ? (object)null : baseDeserializer(str);
        }
    }
}
