/*
 * Maps one row of the Operator table through Entity Framework data annotations. Scalar properties
 * hold the operator's names, Windows account fields, password and salt, a type code, a language
 * and a deleted flag. The database fills the version and change-date columns, and a row-version
 * column guards updates against concurrent edits. Nine navigation collections link the operator to
 * related rows and start out empty. CompositeVersion is held only in memory and is never read from
 * or written to the table.
 */
namespace Solrovia.Unison.Model.Entities
{
    using Solrovia.Unison.Model.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Diagnostics.CodeAnalysis;
    
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1601:PartialElementsMustBeDocumented", Justification = "Old QED code")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1615:ElementReturnValueMustBeDocumented", Justification = "Old QED code")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1202:ElementsMustBeOrderedByAccess", Justification = "Old QED code")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Old QED code")]
    [Table("Operator")]
    public class Operator : IKey, IVersionable, ICompositeVersionable, IMarkDeleted
    {
        /// <summary>
        /// Each collection starts as an empty HashSet, so code can add related rows to a new
        /// operator without null checks; a setter can still replace a collection.
        /// </summary>
        public Operator()
        {
            this.ClientConfigs = new HashSet<ClientConfig>();
            this.ClientRoles = new HashSet<ClientRole>();
            this.MethodCalls = new HashSet<MethodCall>();
            this.Notes = new HashSet<Note>();
            this.NoteSubjects = new HashSet<NoteSubject>();
            this.OperatorGroupMembers = new HashSet<OperatorGroupMember>();
            this.OperatorNotes = new HashSet<OperatorNote>();
            this.OperatorNotes1 = new HashSet<OperatorNote>();
            this.Subscribers = new HashSet<Subscriber>();
        }
    
        /// <summary>
        /// The key property is named Pk but maps to the lower-case pk column.
        /// </summary>
        [Key]
        [Column("pk")]
        public int Pk { get; set; }

        [StringLength(512)]
        public string WindowsUserName { get; set; }

        [StringLength(512)]
        public string WindowsUserSid { get; set; }
    
        [Required]
        [StringLength(512)]
        public string Name { get; set; }

        /// <summary>
        /// Password is required but has no StringLength, so no length limit is checked for it here.
        /// </summary>
        [Required]
        public string Password { get; set; }

        [Required]
        [StringLength(512)]
        public string FullName { get; set; }

        public int OperatorType { get; set; }

        public byte[] Salt { get; set; }

        [Required]
        [StringLength(255)]
        public string DefaultLanguage { get; set; }

        public bool IsDeleted { get; set; }

        /// <summary>
        /// Computed columns are left out of inserts and updates and are read back after
        /// SaveChanges, so values assigned in code are not stored.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; set; }
    
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; set; }
    
        /// <summary>
        /// As a Timestamp token, sqlversion is added to the WHERE clause of updates and deletes; if
        /// another writer changed the row first, no row matches and the save fails with a
        /// concurrency exception.
        /// </summary>
        [Column(TypeName = "timestamp")]
        [MaxLength(8)]
        [Timestamp]
        public byte[] sqlversion { get; set; }
    
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public DateTime ChangeDate { get; set; }
    
        public long ChangeFlags { get; set; }
    
        /// <summary>
        /// Navigation collections are protected internal, so only this assembly and subclasses
        /// reach them, and virtual, so lazy-loading proxies can override them.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        protected internal virtual ICollection<ClientConfig> ClientConfigs { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        protected internal virtual ICollection<ClientRole> ClientRoles { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        protected internal virtual ICollection<MethodCall> MethodCalls { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        protected internal virtual ICollection<Note> Notes { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        protected internal virtual ICollection<NoteSubject> NoteSubjects { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        protected internal virtual ICollection<OperatorGroupMember> OperatorGroupMembers { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        protected internal virtual ICollection<OperatorNote> OperatorNotes { get; set; }

        /// <summary>
        /// OperatorNotes and OperatorNotes1 share the OperatorNote element type, and no attribute
        /// here says which OperatorNote key each one follows.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        protected internal virtual ICollection<OperatorNote> OperatorNotes1 { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        protected internal virtual ICollection<Subscriber> Subscribers { get; set; }

        /// <summary>
        /// ICompositeVersionable member
        /// </summary>
        [NotMapped]
        public long CompositeVersion { get; set; }
    }
}
