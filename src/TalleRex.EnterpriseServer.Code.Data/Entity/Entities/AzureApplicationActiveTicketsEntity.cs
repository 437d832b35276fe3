/*
 * Stores a ticket-creation time for each application id, along with its organization item. The
 * unique index on ApplicationId allows at most one row per application, and that id is a string of
 * at most 36 characters.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureApplicationActiveTickets")]
[Index("ApplicationId", Name = "AzureApplicationActiveTickets_IX", IsUnique = true)]
public partial class AzureApplicationActiveTicketsEntity
{
    [Key]
    public int Id { get; set; }

    [StringLength(36)]
    public string ApplicationId { get; set; } = null!;

    public int OrgItemId { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime CreatedTime { get; set; }
}
