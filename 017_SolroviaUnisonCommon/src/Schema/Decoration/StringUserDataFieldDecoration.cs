/*
 * Describes a user data field whose settings, including the field type, are all assignable, unlike
 * the Boolean and integer decorations that fix their type. It starts with a match-anything mask,
 * no possible values, an empty description and hidden. The constructor sets IsUnique to false, and
 * a caller may change it later.
 */
using System.Dynamic;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Common.Schema.Decoration;

namespace Solrovia.Unison.Common.Schema.Decoration
{
    /// <summary>
    /// A static decoration that describes a Unison user data field
    /// </summary>
    public class StringUserDataFieldDecoration : IUserDataFieldDecoration
    {        
        public UserDataFieldType FieldType { get; set; }

        public ForceUpdateSettings ForceUpdateSettings { get; set; }

        public StringUserDataFieldDecoration()
        {
            IsUnique = false;
        }

        public string Mask { get; set; } = ".*";

        public string PossibleValues { get; set; } = string.Empty;

        public bool IsHidden { get; set; } = true;      
        
        public string Description { get; set; } = string.Empty;

        public bool IsUnique { get; set; }

        public string Name { get; set; }

        public int UserDataFieldID { get; set; }

        public bool IsRequired { get; set; }

        public int? MinValue { get; set; }

        public int? MaxValue { get; set; }

        public string DefaultValue { get; set; }

        public ForceUpdateSettings FieldUpdateSettings { get; set; } 
    }
}
