/*
 * Entity Framework Core entity for a top-level domain offered through a registrar, with a long
 * Flag, a name, an optional deletion time and an optional product ID.
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("DomainRegistrarTopLevelDomains")]
public class DomainRegistrarTopLevelDomainsEntity
{
    [Key]
    public int Id { get; set; }

    public long Flag { get; set; }

    [StringLength(100)]
    public string Name { get; set; }

    /// <summary>
    /// Nullable, so rows with no deletion time keep null here.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime? DeletedAt { get; set; }

    /// <summary>
    /// Nullable, so a top-level domain can exist with no product linked.
    /// </summary>
    public int? ProductId { get; set; }
}
