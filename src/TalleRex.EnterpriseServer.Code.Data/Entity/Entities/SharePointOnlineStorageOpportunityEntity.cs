/*
 * Maps the SharePointOnlineStorageOpportunities table, whose rows are indexed by TenantId so
 * lookups for one tenant need not scan the table.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("SharePointOnlineStorageOpportunities")]
[Index("TenantId", Name = "IX_SharePointOnlineStorageOpportunities_TenantId")]
public class SharePointOnlineStorageOpportunityEntity
{
    [Key]
    public int Id { get; set; }

    public Guid TenantId { get; set; }

    public string OrgItemIds { get; set; }

    public string OrganizationNames { get; set; }

    public int OpportunityId { get; set; }

    /// <summary>
    /// Stored as SQL Server datetime rather than datetime2, so fractional seconds are rounded to
    /// about a three-hundredth of a second.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime CreatedDate { get; set; }

    public bool IsEpisodeEnded { get; set; }
}
