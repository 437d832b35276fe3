/*
 * Entity Framework Core entity for a request to access a linked documentation item. It holds the
 * requester, owner, reason, source IP, status, optional expiry and review details. Indexes support
 * lookups by item and requester, by status with expiry, and by owner.
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("DocumentationAccessRequests")]
[Index("LinkedItemType", "LinkedItemId", "RequesterUserId", Name = "IX_DocumentationAccessRequests_Request")]
[Index("Status", "ExpiresDateUtc", Name = "IX_DocumentationAccessRequests_Status")]
[Index("OwnerUserId", Name = "IX_DocumentationAccessRequests_Owner")]
public class DocumentationAccessRequestsEntity
{
    [Key]
    public int Id { get; set; }

    public int LinkedItemType { get; set; }

    public int LinkedItemId { get; set; }

    /// <summary>
    /// AccessItemId and OwnerUserId are nullable, so a request can be stored without them.
    /// </summary>
    public int? AccessItemId { get; set; }

    public int? OwnerUserId { get; set; }

    [StringLength(50)]
    public string OwnerUsername { get; set; }

    public string ItemName { get; set; }

    public int RequesterUserId { get; set; }

    [StringLength(50)]
    public string RequesterUsername { get; set; }

    public string Reason { get; set; }

    /// <summary>
    /// Unicode(false) maps to varchar; 50 characters is more than the 45 an IPv6 address in text
    /// needs.
    /// </summary>
    [StringLength(50)]
    [Unicode(false)]
    public string IPAddress { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime CreatedDateUtc { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? ExpiresDateUtc { get; set; }

    public int Status { get; set; }

    public int? ReviewedBy { get; set; }

    [StringLength(50)]
    public string ReviewedByUsername { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? ReviewedDateUtc { get; set; }

    public string ReviewComment { get; set; }

    /// <summary>
    /// Nullable, so a request can carry no viewing duration.
    /// </summary>
    public int? ViewHours { get; set; }
}
