/*
 * Describes a macro condition status. Setting PropertyInfo also derives Id from it. Add<TEnum> and
 * SetLabel keep an enum's members as Label=Value pairs, serialized into EnumValues.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;

namespace Solrovia.Unison.Common.Schema
{
    public sealed class MacroConditionStatusDetail
    {
        public string Id { get; private set; }
        public string Name { get; internal set; }
        public string Mask { get; internal set; } = string.Empty;
        public Bitmap Icon { get; internal set; }

        public PropertyInfo PropertyInfo
        {
            get => _propInfo;
            // Id has a private setter and is assigned only here, from PropertyHelper.FullName of
            // the new value.
            internal set
            {
                _propInfo = value;
                Id = PropertyHelper.FullName(_propInfo);
            }
        }


        public bool IsManual { get; internal set; }
        public ComparisonType Comparison { get; internal set; }
        public string EnumValues { get; internal set; }
        public string DefaultValue { get; set; }

        private List<EnumItem> _enumValues;
        private PropertyInfo _propInfo;

        internal void SetLabel<TEnum>(TEnum value, string label)
        {
            // Add must have run first, because _enumValues is null until then. TEnum must unbox to
            // int. Only the first matching entry is relabelled.
            var enumValue = _enumValues.FirstOrDefault(v => v.Value == (int)(object)value);
            if (enumValue != null)
            {
                enumValue.Label = label;
                EnumValues = string.Join(";", _enumValues);
            }
        }

        internal void Add<TEnum>()
        {
            if (_enumValues == null)
            {
                _enumValues = new List<EnumItem>();
            }

            // Each call appends, so adding the same enum twice duplicates its entries. An enum
            // {Off=0, On=1} yields EnumValues "Off=0;On=1".
            foreach (var item in Enum.GetValues(typeof(TEnum)))
            {
                var i = new EnumItem
                {
                    Label = item.ToString(),
                    Value = (int) item
                };

                _enumValues.Add(i);
            }

            EnumValues = string.Join(";", _enumValues);
        }

        private class EnumItem
        {
            public string Label { get; set; }
            public int Value { get; set; }

            public override string ToString() => $"{Label}={Value}";
        }
    }
}
