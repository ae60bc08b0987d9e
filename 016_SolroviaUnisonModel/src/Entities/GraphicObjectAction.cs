/*
 * Maps a GraphicObjectAction row: an action owned by one graphic object that targets a node and a
 * method and has its own list of parameter values. Like GraphicObject, it carries an in-memory
 * IsTemplate flag that lets CurrentNode stand in for the mapped Node.
 */
namespace Solrovia.Unison.Model.Entities
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Collections.Generic;
    using Solrovia.Unison.Model.Interfaces;
    using Newtonsoft.Json;

    [Table("GraphicObjectAction")]
    public class GraphicObjectAction : IKey, IMarkDeleted, IVersionable
    {
		private Node _pRealNode;

		[NotMapped]
		[JsonIgnore]
		public bool IsTemplate { get; set; }

		/// <summary>
		/// Returns the value stored through the setter while IsTemplate is true, and the mapped
		/// Node otherwise. Assigning it never changes Node or NodeFk, and since the property is
		/// NotMapped, nothing set here is saved.
		/// </summary>
		[NotMapped]
		[JsonIgnore]
		public Node CurrentNode
		{
			get
			{
				if (IsTemplate)
				{
					return _pRealNode;
				}
				else
				{
					return Node;
				}
			}

			set
			{
				_pRealNode = value;
			}
		}

		public GraphicObjectAction()
        {
            GraphicObjectActionParams = new HashSet<GraphicObjectActionParam>();
        }

		[Key]
		[Column("pk")]
		public int Pk { get; set; }

		[Column("GraphicObject_fk")]
		public int GraphicObjectFk { get; set; }

		protected internal virtual GraphicObject GraphicObject { get; set; }

        /// <summary>
        /// This key is not nullable, unlike NodeFk on GraphicObject, so every action row must refer
        /// to a node, and through MethodFk to a method.
        /// </summary>
        [Column("Node_fk")]
        public int NodeFk { get; set; }

        public virtual Node Node { get; set; }

        [Column("Method_fk")]
        public int MethodFk { get; set; }

        public virtual Method Method { get; set; }

        [Required]
        [StringLength(512)]
        public string Name { get; set; }

        public int TriggerCode { get; set; }

        public int ActionFlags { get; set; }

        public int DelaySeconds { get; set; }

		[DatabaseGenerated(DatabaseGeneratedOption.Computed)]
		public long CreateVersion { get; internal set; }

		[Column("sqlversion", TypeName = "timestamp"), MaxLength(8), Timestamp]
		public byte[] SqlVersion { get; internal set; }

		[DatabaseGenerated(DatabaseGeneratedOption.Computed)]
		public DateTime ChangeDate { get; set; }

		public long ChangeFlags { get; internal set; }

		[DatabaseGenerated(DatabaseGeneratedOption.Computed)]
		public long Version { get; internal set; }

		public bool IsDeleted { get; set; }

        public virtual ICollection<GraphicObjectActionParam> GraphicObjectActionParams { get; set; }

        public bool RequireConfirmation { get; set; }
    }
}
