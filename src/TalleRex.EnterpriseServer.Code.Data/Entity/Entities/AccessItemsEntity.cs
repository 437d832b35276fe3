/*
 * Entity for the AccessItems table, indexed on LinkedItemId. Each row holds status, request,
 * review and expiry fields and an optional reviewer that links to a user.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
[Index("LinkedItemId", Name = "IX_AccessItems_LinkedItemId")]
[Table("AccessItems")]
public class AccessItemsEntity
{
    [Key]
    public int ID { get; set; }

    public int LinkedItemType { get; set; }

    public int LinkedItemId { get; set; }

    /// <summary>
    /// A datetime column, not datetime2, so SQL Server accepts dates from 1753 on and rounds the
    /// time to about 3 ms.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime CreatedDate { get; set; }

    public int AccessStatus { get; set; }

    public int AccessUserId { get; set; }

    public string? Comment { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? UpdatedDate { get; set; }

    /// <summary>
    /// A plain int with no foreign key, unlike RequestReviewedBy.
    /// </summary>
    public int UpdatedBy { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? SettedAccessAvailable { get; set; }

    public int? ViewAvaialbleHours { get; set; }

    /// <summary>
    /// Stored as varchar(50): non-Unicode, at most 50 characters.
    /// </summary>
    [StringLength(50)]
    [Unicode(false)]
    public string? IPAddress { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? ExpirationDate { get; set; }

    public string? RequestReason { get; set; }

    public int? RequestReviewedBy { get; set; }

    public bool? RequestReviewedResult { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? RequestReviewedDateUtc { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? RequestExpirationDateUtc { get; set; }

    /// <summary>
    /// Stays null when RequestReviewedBy is null; on UsersEntity the matching collection is
    /// AccessItems.
    /// </summary>
    [ForeignKey("RequestReviewedBy")]
    [InverseProperty("AccessItems")]
    public virtual UsersEntity? RequestReviewedByNavigation { get; set; }
}
