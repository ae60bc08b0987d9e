/*
 * Turns property values into strings and back for schema storage. A converter is chosen per type
 * in a fixed order: first the built-in table for bool, double, DateTime, TimeZoneInfo and byte
 * arrays, then enums, then generic collections, and finally the type's TypeDescriptor converter.
 * Collection converters are built from the converters of their element type, which are found
 * through the same two methods. They are cached per collection type in one dictionary that both
 * directions share. Each built-in pair reads back the format its partner writes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Solrovia.Unison.Common.Schema.Decoration
{
    /// <summary>
    /// A class to store default schema serialisers/deserialisers
    /// </summary>
    internal static class UnisonDefaultStringSerialiser
    {
        /// <summary>
        /// A cache of collection serialisers
        /// </summary>
        private static Dictionary<Type, CollectionSerializer> _collectionSerializers = new Dictionary<Type, CollectionSerializer>();

        /// <summary>
        /// A cache of serialisers
        /// </summary>
        private static Dictionary<Type, PropertySerializer> _serialiers = new Dictionary<Type, PropertySerializer>
        {
            {typeof (bool), BooleanToString},
            {typeof (double), DoubleToString},
            {typeof (DateTime), DateTimeToString},
            {typeof (TimeZoneInfo), TimeZoneToString},
            {typeof(byte[]), ByteArrayToString}
        };

        private static Dictionary<Type, PropertyDeserializer> _deserialisers = new Dictionary<Type, PropertyDeserializer>
        {
            {typeof (bool), BooleanFromString},
            {typeof (double), DoubleFromString},
            {typeof (DateTime), DateTimeFromString},
            {typeof (TimeZoneInfo), TimeZoneFromString},
            {typeof(byte[]), ByteArrayFromString}
        };

        public static PropertySerializer GetSerialiser(Type propertyType)
        {
            // Only an exact type match uses the table, so a nullable bool or double falls through
            // to the later checks.
            if (_serialiers.ContainsKey(propertyType)) return _serialiers[propertyType];
            if (propertyType.IsEnum) return EnumToString;
            if (CollectionPropertyHelper.IsGenericCollection(propertyType))
            {
                // This method and GetDeserialiser build the same CollectionSerializer and add it
                // to the shared cache, so whichever is asked first for a collection type creates
                // the entry that the other reuses.
                if (_collectionSerializers.ContainsKey(propertyType))
                {
                    return _collectionSerializers[propertyType].PropertySerializer;
                }

                // Element converters are resolved recursively, so a list of enums converts each
                // element with EnumToString and StringToEnum.
                var collectionSerialiser = new CollectionSerializer(
                                                                    propertyType,
                                                                    GetSerialiser(
                                                                                  CollectionPropertyHelper
                                                                                      .GetCollectionElementType(
                                                                                                                propertyType
                                                                                                               )),
                                                                    GetDeserialiser(
                                                                                    CollectionPropertyHelper.GetCollectionElementType(propertyType)
                                                                                   )
                                                                  );
                _collectionSerializers.Add(propertyType, collectionSerialiser);
                return collectionSerialiser.PropertySerializer;
            }


            // Any other type uses its ComponentModel converter; for example, an int property
            // writes 5 as "5".
            return TypeDescriptor.GetConverter(propertyType).ConvertToString;
        }

        public static PropertyDeserializer GetDeserialiser(Type propertyType)
        {
            if (_deserialisers.ContainsKey(propertyType)) return _deserialisers[propertyType];
            if (propertyType.IsEnum) return StringToEnum;
            if(CollectionPropertyHelper.IsGenericCollection(propertyType))
            {
                if (_collectionSerializers.ContainsKey(propertyType))
                {
                    return _collectionSerializers[propertyType].PropertyDeserializer;
                }

                var collectionSerialiser = new CollectionSerializer(
                                                                    propertyType,
                                                                    GetSerialiser(
                                                                                  CollectionPropertyHelper
                                                                                      .GetCollectionElementType(
                                                                                                                propertyType
                                                                                                               )),
                                                                    GetDeserialiser(
                                                                                    CollectionPropertyHelper.GetCollectionElementType(propertyType)
                                                                                   )
                                                                  );
                _collectionSerializers.Add(propertyType, collectionSerialiser);
                return collectionSerialiser.PropertyDeserializer;
            }
            

            return TypeDescriptor.GetConverter(propertyType).ConvertFromString;
        }

        private static string BooleanToString(object booleanValue)
        {
            // Writes "1" or "0" rather than True or False; a value that is not a bool throws on
            // the cast.
            return (bool)booleanValue ? "1" : "0";
        }

        private static object BooleanFromString(string booleanStrValue)
        {
            // Only "1" after trimming reads as true, so " 1 " is true, while "0", "True" or any
            // other text is false. A null string throws on Trim.
            return booleanStrValue.Trim() == "1";
        }

        private static string DoubleToString(object doubleValue)
        {
            // A new NumberFormatInfo with "." as the decimal separator keeps the text independent
            // of the current culture; 2.5 writes as "2.5" even where the culture uses a comma.
            var numFormat = new NumberFormatInfo { NumberDecimalSeparator = "." };
            return ((double)doubleValue).ToString(numFormat);
        }

        /// <summary>
        /// Returns the first of three parses that succeeds. It tries "." with float style, then ","
        /// as the decimal separator with thousands allowed, then the current culture. If all three
        /// fail it returns 0 instead of throwing, so "abc" reads as 0, while null throws on Trim.
        /// </summary>
        private static object DoubleFromString(string doubleStrValue)
        {
            var numFormat = new NumberFormatInfo { NumberDecimalSeparator = "." };
            if (double.TryParse(doubleStrValue.Trim(), NumberStyles.Float, numFormat, out double doubleVal))
                return doubleVal;

            // CUS-234 - Listed below are the styles set by the method above when it's called in .NET:
            //           AllowLeadingWhite | AllowTrailingWhite | AllowLeadingSign | AllowDecimalPoint | AllowThousands |AllowExponent | AllowCurrencySymbol
            //           These currency and thousand separators vary based on the current EU/UK language setting parsing might fail in certain cases.
            //           To safeguard against this, we are going to drop the currency symbol and thousands and see if the value can be parsed.
            numFormat = new NumberFormatInfo { NumberDecimalSeparator = "," };
            NumberStyles numStyle = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent;
            if (double.TryParse(doubleStrValue.Trim(), numStyle, numFormat, out doubleVal))
                return doubleVal;

            // Try again with the current culture.
            if (double.TryParse(doubleStrValue.Trim(), numStyle, CultureInfo.CurrentCulture, out doubleVal))
                return doubleVal;

            return 0d;
        }

        private static string DateTimeToString(object dateTimeValue)
        {
            // A null value passes through as null; any object that is not a DateTime throws
            // InvalidCastException.
            if (dateTimeValue == null) return null;
            var tryDate = dateTimeValue as DateTime?;
            if (!tryDate.HasValue) throw new InvalidCastException("Failed to cast to datetime.");
            // "O" is the round-trip format, which keeps full precision and the marker for the
            // value's kind.
            return tryDate.Value.ToString("O");
        }

        private static object DateTimeFromString(string dateTimeValue)
        {
            var date = (DateTime)TypeDescriptor.GetConverter(typeof(DateTime)).ConvertFromString(dateTimeValue);
            // The converter returns text ending in Z as local time, so it is converted back to
            // UTC; this way a UTC value stays UTC across a round trip.
            return dateTimeValue.EndsWith("Z") ? date.ToUniversalTime() : date;
        }

        private static string TimeZoneToString(object timeZoveValue)
        {
            // A null time zone is written as the local zone's id, so it reads back as the local
            // zone rather than as null.
            return timeZoveValue == null ? TimeZoneInfo.Local.Id : ((TimeZoneInfo)timeZoveValue).Id;
        }

        private static object TimeZoneFromString(string timeZoveValue)
        {
            // Null or empty text, and any id that the lookup rejects, fall back to the local time
            // zone instead of throwing.
            try { return string.IsNullOrEmpty(timeZoveValue) ? TimeZoneInfo.Local : TimeZoneInfo.FindSystemTimeZoneById(timeZoveValue); }
            catch
            {
                return TimeZoneInfo.Local;
            }
        }

        private static string EnumToString(object enumValue)
        {
            // Writes the underlying number in invariant digits rather than the member name; a
            // value outside int range throws on conversion.
            return Convert.ToInt32(enumValue).ToString(CultureInfo.InvariantCulture);
        }
        
        private static object StringToEnum(string enumStrValue)
        {
            // Returns a boxed int, not the enum type; text that is not numeric throws
            // FormatException.
            return int.Parse(enumStrValue);
        }
        
        private static string ByteArrayToString(object value)
        {
            // Null is stored as "??", which cannot clash with Base64 text because '?' is not in
            // the Base64 alphabet.
            return value == null ? "??" : Convert.ToBase64String((byte[])value);
        }

        private static object ByteArrayFromString(string stringValue)
        {
            // Reverses that marker: "??" gives null, and any other text is decoded as Base64,
            // throwing FormatException if it is not valid.
            return stringValue == "??" ? null : Convert.FromBase64String(stringValue);
        }
    }

    /// <summary>
    /// Takes collections and creates serialisers / deserialisers for them
    /// </summary>
    public class CollectionSerializer
    {
        private readonly PropertySerializer _serialiseElement;
        private readonly PropertyDeserializer _deserialiseElement;
        private readonly Type _collectionType;

        public CollectionSerializer(Type collectionType, PropertySerializer elementSerializer,
                                       PropertyDeserializer elementDeserializer)
        {
            _collectionType = collectionType;
            _serialiseElement = elementSerializer;
            _deserialiseElement = elementDeserializer;
        }

        /// <summary>
        /// Serialise a collection by using element serialisers
        /// </summary>
        public string PropertySerializer(object property)
        {
            // Each element becomes one line, joined with Environment.NewLine, so [true, false]
            // writes as "1", a newline, then "0". An element's text must not itself contain that
            // newline sequence, or it reads back as extra elements.
            var serialiseCollection = CollectionPropertyHelper.
                ReadCollectionFromPropertyValue(_collectionType, property)
                .Select(p => _serialiseElement(p));

            return string.Join(System.Environment.NewLine, serialiseCollection);
        }

        /// <summary>
        /// Deserialise a collection by using element deserialisers
        /// </summary>
        public object PropertyDeserializer(string serialisedProperty)
        {
            // Empty text maps to no elements, because splitting an empty string would give one
            // empty element and add a spurious item.
            var deserialiseElements = serialisedProperty.Length == 0
                ? new string[0]
                : serialisedProperty.Split(new string[] {System.Environment.NewLine}, StringSplitOptions.None);
            // Lazy: elements are deserialised only when this sequence is enumerated.
            var deserialiseCollection = deserialiseElements
                .Select(value => _deserialiseElement(value));

            var coll = CollectionPropertyHelper.
                InstantiateCollection(_collectionType, deserialiseElements.Length);

            // The collection is passed by ref, so the helper may replace the instance; the method
            // returns whatever coll holds afterwards.
            CollectionPropertyHelper.
                PopulateCollection(_collectionType, ref coll, deserialiseCollection);

            return coll;
        }
    }
}
