/*
 * Describes a user-data field whose choices come from an enum. The abstract base holds the field
 * settings and their defaults: list type, a match-anything mask, hidden, never unique. It leaves
 * the possible-values text to subclasses. The generic subclass reads every value of TEnum once, in
 * its constructor, into label/value items. It chooses single or multi-select from the Flags
 * attribute, lets callers rename labels, and serializes the items into the PossibleValues string.
 */
using System;
using System.Linq;
using System.Reflection;
using Solrovia.Unison.Abstractions.Enums;
using System.Collections.Generic;

namespace Solrovia.Unison.Common.Schema.Decoration
{
    public abstract class EnumUserDataFieldDecoration : IUserDataFieldDecoration
    {
        public string Name
        {
            get;
            set;
        }

        public virtual UserDataFieldType FieldType { get; set; } = UserDataFieldType.List;

        public string Mask { get; set; } = ".*";

        public ForceUpdateSettings ForceUpdateSettings
        {
            get;
            set;
        }

        public bool IsUnique => false;

        public int UserDataFieldID { get; set; }

        protected abstract string GetPossibleValues();

        public string PossibleValues => GetPossibleValues();

        public bool IsRequired { get; set; }

        public bool IsHidden { get; set; } = true;

        public int? MinValue { get; set; }

        public int? MaxValue { get; set; }

        public string Description { get; set; } = string.Empty;

        public string DefaultValue { get; set; }
    }

    public class EnumUserDataFieldDecoration<TEnum> : EnumUserDataFieldDecoration where TEnum : struct, IConvertible
    {
        private List<EnumItem> _values;
        private readonly UserDataFieldType _fieldType;

        public EnumUserDataFieldDecoration()
        {
            // A Flags enum can combine values, so its field allows several selections; any other
            // enum allows one.
            _fieldType = typeof(TEnum).GetCustomAttributes<FlagsAttribute>().Any() ? UserDataFieldType.MultiSelectList : UserDataFieldType.List;

            _values = new List<EnumItem>();
            // Unboxing each value to int needs an int-backed enum; an enum with another underlying
            // type throws InvalidCastException here.
            foreach (var value in Enum.GetValues(typeof(TEnum)))
            {
                _values.Add(new EnumItem()
                {
                    Label = value.ToString(),
                    Value = (int)value
                });
            }
        }

        /// <summary>
        /// Only the getter is overridden, so assigning FieldType still reaches the base setter, but
        /// reads always return the type chosen in the constructor.
        /// </summary>
        public override UserDataFieldType FieldType
        {
            get => _fieldType;
        }

        /// <summary>
        /// Items are matched by numeric value, so the first item with that value is renamed; a
        /// value with no item is ignored.
        /// </summary>
        public void SetLabel(TEnum value, string label)
        {
            var item = _values.FirstOrDefault(v => v.Value == (int)(object)value);
            if(item != null)
            {
                item.Label = label;
            }
        }

        /// <summary>
        /// For an enum with Off = 0 and On = 1, each item formats as "Label=Value", giving
        /// "Off=0;On=1", or "Disabled=0;On=1" after SetLabel(Off, "Disabled").
        /// </summary>
        protected override string GetPossibleValues()
        {
            return string.Join(";", _values);
        }

        private class EnumItem
        {
            public string Label { get; set; }

            public int Value { get; set; }

            public override string ToString()
            {
                return $"{Label}={Value}";
            }
        }
    }
}
