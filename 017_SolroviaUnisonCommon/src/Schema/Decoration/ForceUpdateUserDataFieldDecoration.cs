/*
 * Describes an integer user data field with the same defaults as the plain integer decoration:
 * mask "f0", possible values "0", hidden, an empty description and never unique. The mask and
 * possible values can be reassigned, but the field type stays Integer.
 */
using System.Dynamic;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Common.Schema.Decoration;

namespace Solrovia.Unison.Common.Schema.Decoration
{
    public class ForceUpdateUserDataFieldDecoration : IUserDataFieldDecoration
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
