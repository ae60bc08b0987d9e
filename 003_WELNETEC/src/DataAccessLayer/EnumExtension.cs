/*
 * Enum and comparator helpers. ToResourceString turns an enum value into localized text through
 * its ResourceTextValueAttribute. Evaluate applies a TermComparator to two values and compares
 * order only when both read as integers.
 */
using Solrovia.Unison.Abstractions.Enums;
using System.Linq;
using System.Reflection;


namespace WELNETEC.DataAccessLayer
{
    public static class EnumExtension
    {
        public static string ToResourceString(this System.Enum e)
        {
            // GetMember finds nothing for a value without a single member name, such as an
            // undefined number or a combination of flags, and that value falls through to
            // e.ToString().
            MemberInfo[] members = e.GetType()
                                    .GetMember(e.ToString());

            if (members.Any())
            {
                var attributes = members[0].GetCustomAttributes(typeof(ResourceTextValueAttribute), false);

                if (attributes.Any())
                {
                    // Pull out the resource string from the attribute
                    var resId = ((ResourceTextValueAttribute)attributes[0]).ResourceName;

                    // Get the translated version 
                    var res = Properties.Resources.ResourceManager.GetString(resId, Properties.Resources.Culture);

                    // A missing or whitespace-only resource also falls back to the enum's name.
                    if (!string.IsNullOrWhiteSpace(res))
                    {
                        return res;
                    }
                }
            }

            return e.ToString();
        }

        public static bool Evaluate<T>(this TermComparator comparison, T lhs, T rhs)
        {
            switch (comparison)
            {
                case TermComparator.Equal:
                    return lhs.Equals(rhs);
                case TermComparator.NotEqual:
                    return !lhs.Equals(rhs);
                case TermComparator.GreaterThan:
                    // Order is compared by integer value, so "10" against "9" gives GreaterThan
                    // true. If either side does not parse as an int, both GreaterThan and LessThan
                    // return false.
                    return CanCompareAsIntegers(lhs, rhs) && (System.Convert.ToInt32(lhs) > System.Convert.ToInt32(rhs));
                case TermComparator.LessThan:
                    return CanCompareAsIntegers(lhs, rhs) && (System.Convert.ToInt32(lhs) < System.Convert.ToInt32(rhs));
                default:
                    throw new System.ArgumentException("Unhandled TermComparator", "comparison");
            }
        }

        private static bool CanCompareAsIntegers<T>(T lhs, T rhs)
        {
            int temp;
            // Each side's ToString text is parsed and the result thrown away; Evaluate converts
            // again with Convert.ToInt32.
            bool lhsInteger = int.TryParse(lhs.ToString(), out temp);
            bool rhsInteger = int.TryParse(rhs.ToString(), out temp);

            return lhsInteger && rhsInteger;
        }
    }
}
