using System;
using System.Globalization;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Common.UserFields
{
    /// <summary>
    /// Converts user data values between their stored strings and CLR values. Dates are stored as
    /// UTC ticks, byte arrays as Base64, lists as their integer value.
    /// </summary>
    internal static class UserDataFieldsConvert
    {
        /// <summary>
        /// The value of a stored string for the field type, or null when it is blank or does not
        /// parse.
        /// </summary>
        public static object GetFromSQLObjectValue(string sqlValue, UserDataFieldType fieldType)
        {
            if (string.IsNullOrWhiteSpace(sqlValue))
            {
                return null;
            }

            switch (fieldType)
            {
                case UserDataFieldType.Boolean:
                    return bool.TryParse(sqlValue, out var boolValue) ? (object)boolValue : null;
                case UserDataFieldType.Integer:
                case UserDataFieldType.List:
                case UserDataFieldType.MultiSelectList:
                    return int.TryParse(sqlValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var intValue) ? (object)intValue : null;
                case UserDataFieldType.Long:
                    return long.TryParse(sqlValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var longValue) ? (object)longValue : null;
                case UserDataFieldType.Double:
                    return double.TryParse(sqlValue, NumberStyles.Float, CultureInfo.InvariantCulture, out var doubleValue) ? (object)doubleValue : null;
                case UserDataFieldType.Date:
                case UserDataFieldType.DateAndTime:
                    if (!long.TryParse(sqlValue, out var ticks))
                    {
                        return null;
                    }

                    var date = new DateTime(ticks, DateTimeKind.Utc).ToLocalTime();
                    return fieldType == UserDataFieldType.Date ? date.Date : date;
                case UserDataFieldType.ByteArray:
                    try
                    {
                        return Convert.FromBase64String(sqlValue);
                    }
                    catch (FormatException)
                    {
                        return null;
                    }
                default:
                    return sqlValue;
            }
        }

        /// <summary>
        /// The string to store for a value written as text (bool.ToString, a number, an enum's
        /// integer value), in the form of the field's type; a value that does not fit is stored as
        /// given.
        /// </summary>
        public static string GetSQLStringFromValue(string value, UserDataField field)
        {
            var parsed = GetFromSQLObjectValue(value, field.FieldType);
            switch (parsed)
            {
                case bool boolValue:
                    return boolValue.ToString();
                case int intValue:
                    return intValue.ToString(CultureInfo.InvariantCulture);
                case long longValue:
                    return longValue.ToString(CultureInfo.InvariantCulture);
                default:
                    return value;
            }
        }
    }
}
