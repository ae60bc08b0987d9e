/*
 * Describes an integer user data field whose type is fixed to Integer and whose uniqueness is
 * fixed to false. The mask starts as "f0", the possible values as "0", and the field starts
 * hidden; callers can overwrite every default except type and uniqueness.
 */
using Solrovia.Unison.Abstractions.Enums;

namespace Solrovia.Unison.Common.Schema.Decoration
{
    public class IntUserDataFieldDecoration : IUserDataFieldDecoration
    {
        public string Mask { get; set; } = "f0";

        public string PossibleValues { get; set; } = "0";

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

        public UserDataFieldType FieldType => UserDataFieldType.Integer;

        public ForceUpdateSettings ForceUpdateSettings { get; set; }
    }
}
