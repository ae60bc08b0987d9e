/*
 * Provides text helpers for generated code: C# keyword names for built-in types with a fallback to
 * Type.Name, and changing the case of a string's first letter.
 */
using System;
using System.Collections.Generic;

namespace NeoLinq.Generator
{
    public static class Helpers
    {
        /// <summary>
        /// Nullable forms are listed separately because typeof(int?) is a different Type from
        /// typeof(int) and would otherwise fall through to Type.Name.
        /// </summary>
        private static readonly Dictionary<Type, string> Aliases = new Dictionary<Type, string>
        {
            {typeof(byte), "byte"},
            {typeof(sbyte), "sbyte"},
            {typeof(short), "short"},
            {typeof(ushort), "ushort"},
            {typeof(int), "int"},
            {typeof(uint), "uint"},
            {typeof(long), "long"},
            {typeof(ulong), "ulong"},
            {typeof(float), "float"},
            {typeof(double), "double"},
            {typeof(decimal), "decimal"},
            {typeof(object), "object"},
            {typeof(bool), "bool"},
            {typeof(char), "char"},
            {typeof(string), "string"},
            {typeof(void), "void"},

            {typeof(byte?), "byte?"},
            {typeof(sbyte?), "sbyte?"},
            {typeof(short?), "short?"},
            {typeof(ushort?), "ushort?"},
            {typeof(int?), "int?"},
            {typeof(uint?), "uint?"},
            {typeof(long?), "long?"},
            {typeof(ulong?), "ulong?"},
            {typeof(float?), "float?"},
            {typeof(double?), "double?"},
            {typeof(decimal?), "decimal?"},
            {typeof(bool?), "bool?"},
            {typeof(char?), "char?"},
        };

        /// <summary>
        /// Unlisted types return Type.Name, which has no namespace and keeps the generic arity
        /// suffix, for example "List`1".
        /// </summary>
        public static string GetAlias(this Type type)
        {
            if (Aliases.TryGetValue(type, out var value))
            {
                return value;
            }

            return type.Name;
        }

        /// <summary>
        /// Changes only the first character, using the current culture; an empty string throws
        /// IndexOutOfRangeException and null throws NullReferenceException, and Capitalize behaves
        /// the same way.
        /// </summary>
        public static string Decapitalize(this string input)
        {
            return char.ToLower(input[0]) + input.Substring(1);
        }

        public static string Capitalize(this string input)
        {
            return char.ToUpper(input[0]) + input.Substring(1);
        }
    }
}
