using System;
using System.Collections.Generic;

namespace NeoLinq
{
    public static class NeoCompare
    {
		/// <param name="a">Wert A.</param>
		/// <param name="b">Wert B.</param>
		/// <returns>True, falls a==b.</returns>
		public static bool Compare(this long? a, long? b)	
        {
            // Both checks are needed so that null and 0 are unequal, while two nulls compare equal
            // because both default to 0.
            return a.GetValueOrDefault() == b.GetValueOrDefault() && a.HasValue == b.HasValue;
        }

		/// <param name="a">Wert A.</param>
		/// <param name="b">Wert B.</param>
		/// <returns>True, falls a==b.</returns>
		public static bool Compare(this string a, string b)
        {
            return a == b;
        }
		/// <param name="a">Wert A.</param>
		/// <param name="b">Wert B.</param>
		/// <returns>True, falls a==b.</returns>
		public static bool Compare(DateTime? a, DateTime? b)
        {
            if (a.HasValue != b.HasValue)
                return false;
            if (!a.HasValue)
                return true;

            return a.GetValueOrDefault() == b.GetValueOrDefault();
        }
		/// <param name="a">Wert A.</param>
		/// <param name="b">Wert B.</param>
		/// <returns>True, falls a==b.</returns>
		public static bool Compare(double? a, double? b)
        {
            // Two NaN values are never equal here, since NaN == NaN is false.
            return a.GetValueOrDefault() == b.GetValueOrDefault() && a.HasValue == b.HasValue;
        }
		/// <param name="a">Wert A.</param>
		/// <param name="b">Wert B.</param>
		/// <returns>True, falls a==b.</returns>
		public static bool Compare(char? a, char? b)        //Das muss nicht, ist aber schneller als boxing und unboxing
        {
            // Casting to int? compares char codes, so 'A' and 65 as chars match.
            return ((int?)a).GetValueOrDefault() == ((int?)b).GetValueOrDefault() && a.HasValue == b.HasValue;
        }
		/// <param name="a">Wert A.</param>
		/// <param name="b">Wert B.</param>
		/// <returns>True, falls a==b.</returns>
		public static bool Compare(bool? a, bool? b)
        {
            return a.GetValueOrDefault() == b.GetValueOrDefault() && a.HasValue == b.HasValue;
        }
		/// <param name="a">Wert A.</param>
		/// <param name="b">Wert B.</param>
		/// <returns>True, falls a==b.</returns>
		public static bool Compare(Guid? a, Guid? b)        //Wenn man boxing und unboxing vermeiden will.
        {
            if (a.HasValue != b.HasValue)
                return false;
            if (!a.HasValue)
                return true;
            
            return a.GetValueOrDefault() ==  b.GetValueOrDefault();
        }
		/// <param name="a">Wert A.</param>
		/// <param name="b">Wert B.</param>
		/// <returns>True, falls a==b.</returns>
		public static bool Compare(this byte[] a, byte[] b)
        {
            // Two null arrays are equal, and a null array never equals an empty one.
            if (a != null && b == null)
                return false;
            if (a == null && b != null)
                return false;

            if (a == null && b == null)
                return true;

            if (a.Length != b.Length)
                return false;

            // Compares byte by byte, so this is contents equality, not reference equality.
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                    return false;
            }
            return true;

        }

		/// <typeparam name="T">Typ T.</typeparam>
		/// <param name="a">Wert A.</param>
		/// <param name="b">Wert B.</param>
		/// <returns>True, falls a==b.</returns>
		public static bool Compare<T>(this T? a, T? b) where T : struct
        {
            if (!a.HasValue && !b.HasValue)
                return true;
            else
                return a.HasValue && a.Equals(b);
        }
		/// <typeparam name="T">Typ T.</typeparam>
		/// <param name="a">Wert A.</param>
		/// <param name="b">Wert B.</param>
		/// <returns>True, falls a==b.</returns>
		public static bool Compare<T>(this T a, T b)
        {
            // For a non-nullable value type T, a == null is always false, so this falls through to
            // a.Equals(b).
            if (a == null && b == null)
                return true;
            else
                return a != null && a.Equals(b);
        }
    }
}
