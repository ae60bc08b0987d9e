/*
 * Maps a GraphicObject row: an element placed on one graphic view, optionally tied to a term and a
 * node, and owning a set of actions. The in-memory IsTemplate flag decides whether CurrentNode and
 * CurrentTerm report the mapped navigations or values held only in private fields.
 */
namespace Solrovia.Unison.Model.Entities
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Collections.Generic;
    using Solrovia.Unison.Model.Interfaces;
    using Newtonsoft.Json;

    [Table("GraphicObject")]
    public class GraphicObject : IKey, IMarkDeleted, IVersionable
    {
        private Node _realNode;
        private Term _realTerm;

		[NotMapped]
		[JsonIgnore]
		public bool IsTemplate { get; set; }

		/// <summary>
		/// When IsTemplate is true, the getter returns the node last assigned through this setter;
		/// otherwise it returns the mapped Node. The setter always writes the private field. So
		/// with IsTemplate false, assigning node A and reading back still gives Node, and A appears
		/// only after IsTemplate turns true.
		/// </summary>
		[NotMapped]
		[JsonIgnore]
		public Node CurrentNode
		{
			get
			{
				if (IsTemplate)
				{
					return _realNode;
				}
				else
				{
					return Node;
				}
			}

			set
			{
				_realNode = value;
			}
		}

		/// <summary>
		/// Uses the same switch as CurrentNode, choosing between the private term field and the
		/// mapped Term.
		/// </summary>
		[NotMapped]
		[JsonIgnore]
		public Term CurrentTerm
		{
			get
			{
				if (IsTemplate)
				{
					return _realTerm;
				}
				else
				{
					return Term;
				}
			}

			set
			{
				_realTerm = value;
			}
		}

		public GraphicObject()
        {
            GraphicObjectActions = new HashSet<GraphicObjectAction>();
        }

		[Key]
		[Column("pk")]
		public int Pk { get; set; }

		[Column("GraphicView_fk")]
		public int GraphicViewFk { get; set; }

		protected internal virtual GraphicView GraphicView { get; set; }

        [Column("Term_fk")]
        public int? TermFk { get; set; }

        public virtual Term Term { get; set; }

        [Column("Node_fk")]
        public int? NodeFk { get; set; }

        public virtual Node Node { get; set; }

        public Guid ElementGuid { get; set; }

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

        public virtual ICollection<GraphicObjectAction> GraphicObjectActions { get; set; }
    }
}
