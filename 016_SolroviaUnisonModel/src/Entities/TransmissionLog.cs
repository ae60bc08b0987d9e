/*
 * Maps one TransmissionLog row recording a message sent to or from a node. It stores the node key
 * and a copy of its name, the message type and direction as enums, the message text and the log
 * time. Version is computed by the database, and both version fields can only be set from within
 * this assembly.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities
{
    [Table("TransmissionLog")]
    public class TransmissionLog : IKey
    {
        #region Public Properties

        [Key, Column("pk")]
        public int Pk { get; set; }

        [Required]
        public int NodePk { get; set; }

        [Required, StringLength(512)]
        public string NodeName { get; set; }

        [Required]
        public CommunicationMsgTypeEnum MsgType { get; set; }

        [Required]
        public string Msg { get; set; }

        [Required]
        public CommunicationMsgDirectionEnum Direction { get; set; }

        public DateTime LogDate { get; set; }

        /// <summary>
        /// The database computes this, and Entity Framework reads it back after each save instead
        /// of sending it.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public long Version { get; internal set; }

        [Timestamp, MaxLength(8), Column(TypeName = "timestamp")]
        public byte[] sqlversion { get; internal set; }

        #endregion
    }
}
