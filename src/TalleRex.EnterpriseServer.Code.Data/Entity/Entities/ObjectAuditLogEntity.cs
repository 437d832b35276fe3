/*
 * Holds audit entries in ObjectAuditLog, each with an actor, object, action type, message and
 * optional typed payload. Entries can form chains: PrevId points at an earlier entry, and
 * InversePrev holds the entries whose PrevId points back at this one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
  [Table("ObjectAuditLog")]
  public class ObjectAuditLogEntity
  {
    
    [Key]
    public long Id { get; set; }

    /// <summary>
    /// A null PrevId leaves the entry with no predecessor, so it starts a chain.
    /// </summary>
    public long? PrevId { get; set; }

    public int ActorId { get; set; }

    public int ObjectTypeId { get; set; }

    [StringLength(100)]
    [Unicode(false)]
    public string ObjectId { get; set; }

    public int ActionTypeId { get; set; }

    /// <summary>
    /// The datetime column accepts years from 1753 onward and rounds to about 3 ms, so an unset
    /// DateTime.MinValue fails on save.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime CreateDateUtc { get; set; }

    [StringLength(200)]
    public string Message { get; set; }

    [StringLength(200)]
    [Unicode(false)]
    public string ContentType { get; set; }

    [Column(TypeName = "ntext")]
    public string Content { get; set; }

    public bool IsScheduler { get; set; }

    [StringLength(50)]
    public string Source { get; set; }

    [ForeignKey("PrevId")]
    [InverseProperty("InversePrev")]
    public virtual ObjectAuditLogEntity Prev { get; set; }

    [InverseProperty("Prev")]
    public virtual ICollection<ObjectAuditLogEntity> InversePrev { get; set; } = new List<ObjectAuditLogEntity>();
  }
}
