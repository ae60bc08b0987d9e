/*
 * Maps the definition of a custom user data field: its name, field type, uniqueness, required and
 * hidden flags, input mask, allowed values, range, default, designer group and an optional device
 * type. The UserData rows holding the field's values hang off InternalUserDatas, which the
 * constructor starts empty. Through IUserDataField, every instance reports itself as not a system
 * field.
 */
#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Abstractions.Interfaces;
using Solrovia.Unison.Model.Interfaces;

#endregion

namespace Solrovia.Unison.Model.Entities
{
    [Table("UserDataField")]
    public class UserDataField : IKey, IVersionable, IMarkDeleted, IUserDataField
    {
        #region Public Constructor

        public UserDataField()
        {
            // Starts the value collection empty so it can be added to before the field is saved.
            InternalUserDatas = new HashSet<UserData>();
        }

        #endregion

        #region Public Properties

        [Key, Column("pk")]
        public int Pk { get; set; }

        [Required, StringLength(512)]
        public string Name { get; set; }

        public UserDataFieldType FieldType { get; set; }

        public bool IsUnique { get; set; }

        public bool IsRequired { get; set; }

        public bool IsHidden { get; set; }

        [Required]
        public string InputMask { get; set; }

        /// <summary>
        /// PossibleValues and Description may be empty strings but not null. InputMask and Name
        /// must be non-empty.
        /// </summary>
        [Required(AllowEmptyStrings = true)]
        public string PossibleValues { get; set; }

        [Required, StringLength(255)]
        public string DesignerGroup { get; set; }

        [Column("DeviceType_fk")]
        public int? DeviceTypeFk { get; set; }

        public int? UserDataFieldID { get; set; }

        #endregion

        #region Defined Fields 

        /// <summary>
        /// MinValue and MaxValue are nullable, so a field may have no lower or upper limit.
        /// </summary>
        public int? MinValue { get; set; }

        public int? MaxValue { get; set; }

        public string DefaultValue { get; set; }

        [Required(AllowEmptyStrings = true)]
        public string Description { get; set; }

        #endregion

        #region Defined System Fields

        
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; internal set; }

        [Timestamp, MaxLength(8), Column("sqlversion", TypeName = "timestamp")]
        public byte[] SqlVersion { get; internal set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public DateTime ChangeDate { get; internal set; }

        public long ChangeFlags { get; internal set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; internal set; }

        public bool IsDeleted { get; set; }

        /// <summary>
        /// Explicit implementation: read through IUserDataField it always returns false, and
        /// assigning it has no effect.
        /// </summary>
        bool IUserDataField.IsSystemField { get { return false; } set { } }

        protected internal virtual ICollection<UserData> InternalUserDatas { get; set; }

        #endregion
    }
}
