using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;

namespace WELNETEC.Support
{
    public static class Tools
    {
        /// <summary>
        /// The range a SQL Server datetime column holds.
        /// </summary>
        public static readonly DateTime MinDateTime = SqlDateTime.MinValue.Value;
        public static readonly DateTime MaxDateTime = SqlDateTime.MaxValue.Value;

        /// <summary>
        /// The number of an enum member, as stored in the database.
        /// </summary>
        public static int GetEnumValue<T>(this T value)
        {
            return Convert.ToInt32(value);
        }

        public static T GetEnum<T>(this int value)
        {
            return (T)Enum.ToObject(typeof(T), value);
        }

        public static List<TTo> ConvertList<TFrom, TTo>(this IEnumerable<TFrom> list)
        {
            return list.Cast<TTo>().ToList();
        }

        public static T[] CreateArrayFromSubArray<T>(T[] source, int start, int length)
        {
            var result = new T[length];
            Array.Copy(source, start, result, 0, length);
            return result;
        }
    }
}
