/*
 * Maps the OperatorGroup table through Entity Framework data annotations. A row holds type and
 * authority codes, a required node reference, an optional default profile reference and a deleted
 * flag. It also carries database-computed version and change columns and a row-version concurrency
 * token. The constructor creates the five collections empty, and single navigations point to a
 * Node and a SegmentationProfile.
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
    [Table("OperatorGroup")]
    public class OperatorGroup : IKey
    {
        /// <summary>
        /// Empty sets let code add members, profiles, accesses, subscribers and configs to a new
        /// group without null checks.
        /// </summary>
        public OperatorGroup()
        {
            this.OperatorGroupMembers = new HashSet<OperatorGroupMember>();
            this.OperatorGroupSegmentationProfiles = new HashSet<OperatorGroupSegmentationProfile>();
            this.ProfileAccesses = new HashSet<ProfileAccess>();
            this.Subscribers = new HashSet<Subscriber>();
            this.ClientConfigs = new HashSet<ClientConfig>();
        }

        [Key]
        [Column("pk")]
        public int Pk { get; set; }

        public int GroupType { get; set; }
    
        /// <summary>
        /// Node_fk is a non-nullable int, so every row stores a node key and an unset value is
        /// saved as 0. DefaultProfile_fk is nullable, so a group can be stored with no default
        /// profile.
        /// </summary>
        public int Node_fk { get; set; }

        public int? DefaultProfile_fk { get; set; }
    
        public int AuthorityLevel { get; set; }

        public bool IsDeleted { get; set; }

        /// <summary>
        /// CreateVersion, Version and ChangeDate are computed by the database; values assigned in
        /// code are ignored on save and refreshed afterwards.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; set; }
    
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; set; }
    
        /// <summary>
        /// Updates and deletes match on sqlversion, so a save fails if another writer changed the
        /// row after it was loaded, rather than overwriting that change.
        /// </summary>
        [Column(TypeName = "timestamp")]
        [MaxLength(8)]
        [Timestamp]
        public byte[] sqlversion { get; set; }
    
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public DateTime ChangeDate { get; set; }
    
        public long ChangeFlags { get; set; }

        /// <summary>
        /// Node is public, while every other navigation here is protected internal and so is hidden
        /// outside this assembly and its subclasses.
        /// </summary>
        public virtual Node Node { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        protected internal virtual SegmentationProfile SegmentationProfile { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        protected internal virtual ICollection<OperatorGroupMember> OperatorGroupMembers { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        protected internal virtual ICollection<OperatorGroupSegmentationProfile> OperatorGroupSegmentationProfiles { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        protected internal virtual ICollection<ProfileAccess> ProfileAccesses { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        protected internal virtual ICollection<Subscriber> Subscribers { get; set; }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        protected internal virtual ICollection<ClientConfig> ClientConfigs { get; set; }
    }
}
