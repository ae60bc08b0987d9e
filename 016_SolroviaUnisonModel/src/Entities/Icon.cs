/*
 * Maps an Icon row that holds icon bytes for a device type, with inverse collections for the
 * events, event values, methods and node types that refer to it. Unlike most of the other entities
 * shown, its version and change properties have public setters, and its timestamp property uses
 * the lowercase name sqlversion as its column.
 */
using Solrovia.Unison.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Solrovia.Unison.Model.Entities
{
    [Table("Icon")]
    public class Icon : IKey, IMarkDeleted
    {
        public Icon()
        {
            Events = new HashSet<Event>();
            EventValueDescs = new HashSet<EventValueDesc>();
            Methods = new HashSet<Method>();
            NodeTypes = new HashSet<NodeType>();
        }

		[Key]
		[Column("pk")]
		public int Pk { get; set; }

        /// <summary>
        /// Not nullable, so each icon row must carry a device type key.
        /// </summary>
        public int DeviceType_fk { get; set; }

        /// <summary>
        /// Required on a byte array makes validation reject a null value.
        /// </summary>
        [Required]
        public byte[] IconData { get; set; }

        public int IconType { get; set; }

        public int IconID { get; set; }

        public bool IsDeleted { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long CreateVersion { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; set; }

        [Column(TypeName = "timestamp"), MaxLength(8), Timestamp]
        public byte[] sqlversion { get; set; }

        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public DateTime ChangeDate { get; set; }

        public long ChangeFlags { get; set; }

        public virtual DeviceType DeviceType { get; set; }
        protected internal virtual ICollection<Event> Events { get; set; }
        protected internal virtual ICollection<EventValueDesc> EventValueDescs { get; set; }
        protected internal virtual ICollection<Method> Methods { get; set; }
        protected internal virtual ICollection<NodeType> NodeTypes { get; set; }
    }
}
