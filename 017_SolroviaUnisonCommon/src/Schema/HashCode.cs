/*
 * Turns a type or a string into a 32-bit hash. The Type overload builds a name string and passes
 * it to the string overload, which uses FNV-1a; an SDBM routine is also provided.
 */
using System;
using System.Text;

namespace Solrovia.Unison.Common.Schema
{
    internal static class HashCode
    {
        internal static int GetHashCode(Type typeInfo)
        {
            string s;
            // Generic types hash on Name, which leaves out the namespace, plus each argument's
            // FullName. For example, List<int> becomes "List`1:System.Int32". An open generic
            // definition has no arguments, so it hashes on "List`1" alone.
            if (typeInfo.IsGenericType)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(typeInfo.Name);
                foreach (Type argument in typeInfo.GenericTypeArguments)
                {
                    sb.Append(":");
                    sb.Append(argument.FullName);
                }

                s = sb.ToString();
            }
            else
            {
                s = typeInfo.FullName;
            }

            return GetHashCode(s);
        }

        internal static int GetHashCode(string value)
        {
            //see sbdm, fnv1a, etc
            return GetFnv1AHashCode(value);
        }

        internal static int GetSdbmHashCode(string value)
        {
            unchecked
            {
                int hash = unchecked((int)0);
                foreach (var item in value.ToCharArray())
                {
                    // Each char is cast to byte, which keeps only its low 8 bits. The step is then
                    // hash = c + hash*64 + hash*65536 - hash, wrapping on overflow.
                    hash = unchecked((byte)item + (hash << 6) + (hash << 16) - hash);
                }

                return hash;
            }
        }

        public static int GetFnv1AHashCode(string value)
        {
            const int offset32 = unchecked((int)0x811C9DC5);
            const int prime32 = unchecked((int)0x01000193);

            unchecked
            {
                var hash = offset32;
                foreach (var item in value.ToCharArray())
                {
                    hash = (hash ^ item) * prime32;
                }

                return hash;
            }
        }
    }
}
