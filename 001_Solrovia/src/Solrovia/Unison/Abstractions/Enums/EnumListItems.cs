/*
 * Wraps every value of an enum in an item whose ToString returns its localized text, kept in
 * Enum.GetValues order; GetValue finds an item through Equals and returns null when none matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Solrovia.Unison.Abstractions.Enums
{
    public class EnumItems<TEnum> : List<EnumItem<TEnum>> where TEnum : Enum
    {
        public EnumItems()
        {
            AddRange(Enum.GetValues(typeof(TEnum))
                .Cast<TEnum>().Select(i => new EnumItem<TEnum>(i)));
        }

        public EnumItem<TEnum> GetValue(TEnum value)
        {
            return this.FirstOrDefault(x => x.Value.Equals(value));
        }
    }

    public class EnumItem<TEnum> where TEnum : Enum
    {
        public EnumItem(TEnum value)
        {
            Value = value;
        }

        public TEnum Value { get; }

        public override string ToString()
        {
            return Value.ToResourceName();
        }
    }

}
