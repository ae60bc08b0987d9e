/*
 * Defines the Entity Framework entity for the MethodCallLog table, a flat record of one method
 * call. It stores the method call, node, method, alarm type, alarm, operator and cause keys as
 * plain ints next to copies of their names. It has no navigation properties, so a log row can be
 * read without joins. It implements only IKey, and its version columns have public setters.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities
{
    [Table("MethodCallLog")]
    public class MethodCallLog : IKey
    {
        /// <summary>
        /// Pk is this log row's own key, separate from MethodCallPK, which holds the logged call's
        /// key.
        /// </summary>
        [Key]
        [Column("pk")]
        public int Pk { get; set; }
        public int MethodCallPK { get; set; }
        public int NodePK { get; set; }
        
        /// <summary>
        /// The names are required, 512-character copies that sit beside their keys, so a row shows
        /// names without a lookup.
        /// </summary>
        [Required]
        [StringLength(512)]
        public string NodeName { get; set; }
        public int MethodPK { get; set; }
        
        [Required]
        [StringLength(512)]
        public string MethodName { get; set; }
        public int ResponseStatus { get; set; }
        
        /// <summary>
        /// ResponseData has Required but no StringLength, so annotation validation only rejects
        /// null and puts no length limit on it.
        /// </summary>
        [Required]
        public string ResponseData { get; set; }
        public int AlarmTypePK { get; set; }
        
        [Required]
        [StringLength(512)]
        public string AlarmTypeName { get; set; }
        public int AlarmPK { get; set; }
        public System.DateTime ActivationDate { get; set; }
        
        [Required]
        [StringLength(512)]
        public string SourceIP { get; set; }
        public int OperatorPK { get; set; }
        
        [Required]
        [StringLength(512)]
        public string OperatorName { get; set; }
        public int CausePK { get; set; }
        
        [Required]
        [StringLength(512)]
        public string CauseName { get; set; }
        
        [Required]
        public string CauseText { get; set; }
        public System.DateTime LogDate { get; set; }
        
        /// <summary>
        /// ChangeDate and Version are computed by the database, so EF ignores values set in code
        /// when saving.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public System.DateTime ChangeDate { get; set; }
        public long ChangeFlags { get; set; }
        
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; set; }
        
        /// <summary>
        /// No Column name is given, so the column takes the property name sqlversion, and the
        /// Timestamp attribute makes it the concurrency token.
        /// </summary>
        [Column(TypeName="timestamp")]
        [MaxLength(8)]
        [Timestamp]
        public byte[] sqlversion { get; set; }

        /// <summary>
        /// LogType is nullable here, while the matching column on MethodCall is a plain int.
        /// </summary>
        [Column("LogType")]
        public System.Nullable<int> LogType { get; set; }
        [Column("LogName")]
        public string LogName { get; set; }
        [Column("NodeLabel")]
        public string NodeLabel { get; set; }
    }
}
