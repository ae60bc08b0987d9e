/*
 * Maps the AutoActionParam table, holding the text value that an automatic action gives for one
 * method parameter description. It has the same shape as AlarmActionParam, with AutoAction in
 * place of AlarmAction.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Model.Entities;

/// <summary>
/// Value of one method parameter for an automatic action.
/// </summary>
[Table("AutoActionParam")]
public class AutoActionParam : IKey, IMarkDeleted, IVersionable
{
    [Key]
    [Column("pk")]
    public int Pk { get; set; }

    public int AutoAction_fk { get; set; }

    public int MethodParamDesc_fk { get; set; }

    public string Value { get; set; }

    public bool IsDeleted { get; set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public long CreateVersion { get; set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public long Version { get; set; }

    [MaxLength(8)]
    [Timestamp]
    [Column(TypeName = "timestamp")]
    public byte[] sqlversion { get; set; }

    [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
    public DateTime ChangeDate { get; set; }

    public long ChangeFlags { get; set; }

    /// <summary>
    /// The navigations are virtual so that Entity Framework proxies can load them lazily when lazy
    /// loading is switched on. Otherwise they stay null unless they are included in the query.
    /// </summary>
    public virtual AutoAction AutoAction { get; set; }
    public virtual MethodParamDesc MethodParamDesc { get; set; }
}
