/*
 * Maps one value of a user-defined data field for one user, linking a User through User_fk and a
 * UserDataField through DataField_fk. The public constructor requires the owning user and fills
 * both the key and the navigation. The internal parameterless constructor and the internal UserFk
 * keep code outside this assembly from creating or relinking a value without a user.
 */
#region Using

using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

#endregion

namespace Solrovia.Unison.Model.Entities
{
    [Table("UserData")]
    [Serializable]
    public class UserData : IKey, IVersionable
    {
        #region Public Constructor

        /// <summary>
        /// Parameterless constructor for materialising rows. It is internal so that outside code
        /// must go through the user-taking constructor.
        /// </summary>
        internal UserData()
        {
        }

        public UserData(User user)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            // Copies user.Pk as it is now, for example 0 for a user that has not been saved yet.
            // It also sets the navigation so that both point at the same user.
            UserFk = user.Pk;
            User = user;
        }

        #endregion

        #region Public Properties

        [Key, Column("pk")]
        public int Pk { get; set; }

        /// <summary>
        /// Internal, so code outside this assembly cannot read or change which user owns the value.
        /// </summary>
        [Column("User_fk")]
        internal int UserFk { get; set; }

        protected internal virtual User User { get; set; }

        [Column("DataField_fk")]
        public int UserDataFieldFk { get; set; }

        public virtual UserDataField UserDataField { get; set; }

        /// <summary>
        /// An empty string is a valid value, but null fails validation.
        /// </summary>
        [Required(AllowEmptyStrings = true), StringLength(512)]
        public string Value { get; set; }

        #endregion

        #region Unison Defined Fields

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

        #endregion
    }
}
