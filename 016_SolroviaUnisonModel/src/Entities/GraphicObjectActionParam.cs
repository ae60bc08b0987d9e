/*
 * Maps one parameter value of a graphic object action. It links the owning action through ActionFk
 * with the parameter description it fills through MethodParamDescFk. Its versioning columns follow
 * the same scheme as the other entities: database-computed versions plus a timestamp concurrency
 * token.
 */
using Solrovia.Unison.Model.Interfaces;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Solrovia.Unison.Model.Entities
{
    [Table("GraphicObjectActionParam")]
    public class GraphicObjectActionParam : IKey, IVersionable, IMarkDeleted
    {
		[Key]
		[Column("pk")]
		public int Pk { get; set; }

		[Column("Action_fk")]
		public int ActionFk { get; set; }

		protected internal virtual GraphicObjectAction GraphicObjectAction { get; set; }

        [Column("MethodParamDesc_fk")]
        public int MethodParamDescFk { get; set; }

        public virtual MethodParamDesc MethodParamDesc { get; set; }

        /// <summary>
        /// Required with no length limit, so the text is unbounded, and a null or empty value fails
        /// validation.
        /// </summary>
        [Required]
        public string Value { get; set; }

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
    }
}
