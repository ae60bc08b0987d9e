/*
 * Describes a user data field whose type is fixed to Boolean. It offers the fixed option list
 * "True;False", a match-anything mask ".*", and starts hidden with an empty description.
 * Uniqueness is fixed to false; the other settings are plain properties for callers to fill.
 */
using Solrovia.Unison.Abstractions.Enums;

namespace Solrovia.Unison.Common.Schema.Decoration
{
    public class BooleanUserDataFieldDecoration : IUserDataFieldDecoration
    {
        public string Mask { get; set; } = ".*";

        public string PossibleValues => "True;False";

        public bool IsHidden { get; set; } = true;

        public string Description { get; set; } = string.Empty;

        public bool IsUnique => false;

        public string Name { get; set; }

        public int UserDataFieldID { get; set; }

        public bool IsRequired { get; set; }

        public int? MinValue { get; set; }

        public int? MaxValue { get; set; }

        public string DefaultValue { get; set; }

        public ForceUpdateSettings FieldUpdateSettings { get; set; }

        public UserDataFieldType FieldType => UserDataFieldType.Boolean;

        public ForceUpdateSettings ForceUpdateSettings { get; set; }
    }
}
