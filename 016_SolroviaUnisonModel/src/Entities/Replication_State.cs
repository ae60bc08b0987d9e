/*
 * Holds one replication status row per device, keyed by the device number, with the last ping
 * time, ready and dead flags, and host and app names.
 */
namespace Solrovia.Unison.Model.Entities
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Diagnostics.CodeAnalysis;
    
    /// <summary>
    /// The class has no Table attribute and no row-version token, so the table name follows the
    /// context's naming convention and concurrent updates are not checked.
    /// </summary>
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1601:PartialElementsMustBeDocumented", Justification = "Old QED code")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1615:ElementReturnValueMustBeDocumented", Justification = "Old QED code")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1202:ElementsMustBeOrderedByAccess", Justification = "Old QED code")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "Old QED code")]
    public class Replication_State
    {
        /// <summary>
        /// With DatabaseGeneratedOption.None, the caller must set DevicePK before inserting, and a
        /// second row with the same value violates the primary key.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int DevicePK { get; set; }
    
        public System.DateTime LastPing { get; set; }

        public bool IsReady { get; set; }

        public bool IsDead { get; set; }

        [Required]
        [StringLength(512)]
        public string HostName { get; set; }

        [Required]
        [StringLength(512)]
        public string AppName { get; set; }
    }
}
