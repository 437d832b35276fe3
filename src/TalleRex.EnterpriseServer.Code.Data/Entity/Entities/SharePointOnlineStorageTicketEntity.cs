/*
 * Maps the SharePointOnlineStorageTickets table, indexed on TenantId. Each row pairs a tenant with
 * a PackageId and a TicketId and records a creation time and an optional resolution time.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("SharePointOnlineStorageTickets")]
[Index("TenantId", Name = "IX_SharePointOnlineStorageTickets_TenantId")]
public class SharePointOnlineStorageTicketEntity
{
    [Key]
    public int Id { get; set; }

    public Guid TenantId { get; set; }

    public string OrgItemIds { get; set; }

    public string OrganizationNames { get; set; }

    public int PackageId { get; set; }

    public int TicketId { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime CreatedDate { get; set; }

    /// <summary>
    /// Nullable, so a row can be saved before it has a resolution time. IsTicketClosed is stored
    /// separately from this value.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime? ResolvedDate { get; set; }

    public bool IsTicketClosed { get; set; }
}
