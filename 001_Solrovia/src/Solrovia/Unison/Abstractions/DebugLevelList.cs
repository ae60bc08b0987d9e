/*
 * Builds one shared list holding an item for every DebugLevel value, where each item's ToString
 * gives its localized text, and offers lookups between levels, items and texts. The private
 * constructor fills the list from Enum.GetValues, which sorts by underlying value, then reverses
 * it, so the highest value comes first. Each lookup scans this list, and DefaultItem is the
 * Warning item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Abstractions.Properties;

namespace Solrovia.Unison.Abstractions
{
    public class DebugLevelList : List<DebugLevelListItem>
    {
        public static DebugLevelList Items { get; } = new DebugLevelList();

        private DebugLevelList()
        {
            AddRange(Enum.GetValues(typeof(DebugLevel))
                .Cast<DebugLevel>().Select(i => new DebugLevelListItem(i)));
            Reverse();
        }

        public static DebugLevelListItem DefaultItem
        {
            get { return Items.FirstOrDefault(x => x.Value == DebugLevel.Warning); }
        }

        public static DebugLevelListItem GetItem(DebugLevel debugLevel)
        {
            return Items.FirstOrDefault(x => x.Value == debugLevel);
        }

        public static string ToResourceName(DebugLevel debugLevel)
        {
            // An undefined level finds no item, so ToString is called on null and throws
            // NullReferenceException.
            return Items.FirstOrDefault(x => x.Value == debugLevel).ToString();
        }

        public static DebugLevel FromResourceName(string debugLevel)
        {
            // Compares against text in the current UI culture, so text saved under another culture
            // finds no item, and reading Value on the null result then throws.
            return Items.FirstOrDefault(x => x.ToString() == debugLevel).Value;
        }
    }

    public class DebugLevelListItem : EnumItem<DebugLevel>
    {
        public DebugLevelListItem(DebugLevel value)
            : base(value)
        {
        }

        public override string ToString()
        {
            // Values not listed fall back to ToResourceName, which returns the enum name when no
            // resource exists.
            switch (Value)
            {
                case DebugLevel.Trace:
                    return Resources.DebugLevelList_Trace;
                case DebugLevel.Debug:
                    return Resources.DebugLevelList_Debug;
                case DebugLevel.Info:
                    return Resources.DebugLevelList_Info;
                case DebugLevel.Warning:
                    return Resources.DebugLevelList_Warning;
                case DebugLevel.Error:
                    return Resources.DebugLevelList_Error;
                case DebugLevel.Critical:
                    return Resources.DebugLevelList_Critical;
                case DebugLevel.None:
                    return Resources.DebugLevelList_None;
                default:
                    return Value.ToResourceName();
            }
        }
    }
}
