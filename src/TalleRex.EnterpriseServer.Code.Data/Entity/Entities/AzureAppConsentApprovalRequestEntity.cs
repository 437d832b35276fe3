/*
 * Holds one consent approval request for an app on an item. It tracks who asked, the requested
 * permissions, a byte status, the reminders sent, the decision and a linked ticket.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureAppConsentApprovalRequest")]
[Index("ItemId", "AppId", Name = "IX_AzureAppConsentApprovalRequest_Item_App")]
public partial class AzureAppConsentApprovalRequestEntity
{
    [Key]
    public int Id { get; set; }

    /// <summary>
    /// ItemId and AppId lead a non-unique index, so several requests may exist for the same item
    /// and app.
    /// </summary>
    public int ItemId { get; set; }

    [StringLength(64)]
    public string AppId { get; set; } = null!;

    [StringLength(512)]
    public string? DisplayName { get; set; }

    public int? ApplicationId { get; set; }

    [StringLength(256)]
    public string? RequestingUser { get; set; }

    public string? RequestedPermissions { get; set; }

    public byte Status { get; set; }

    public DateTime CreatedDateUtc { get; set; }

    public DateTime UpdatedDateUtc { get; set; }

    public DateTime? LastReminderSentUtc { get; set; }

    /// <summary>
    /// ReminderCount is a non-null int, so a new object holds zero until it is set.
    /// </summary>
    public int ReminderCount { get; set; }

    public int? DecidedByUserId { get; set; }

    public DateTime? DecidedDateUtc { get; set; }

    public string? DecisionComment { get; set; }

    public int? CwTicketId { get; set; }

    public DateTime? CwTicketCreatedUtc { get; set; }
}
