/*
 * Maps an approval request for a named Action on a Target of an item. It holds a status, the
 * requester, an expiry, decision fields and a consumed time.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Index("ItemId", "Action", "TargetHash", Name = "IX_EmailActionApprovalRequest_Item_Action_Target")]
[Table("EmailActionApprovalRequest")]
public partial class EmailActionApprovalRequestEntity
{
    [Key]
    public int Id { get; set; }

    public int ItemId { get; set; }

    [StringLength(128)]
    public string Action { get; set; } = null!;

    public string Target { get; set; } = null!;

    /// <summary>
    /// The class-level index covers (ItemId, Action, TargetHash) and is not unique; a query
    /// filtering on ItemId, or on ItemId and Action, can use it as a prefix. Target has no length
    /// limit, so it maps to nvarchar(max), which cannot serve as an index key; the bounded
    /// TargetHash is the column the index uses instead.
    /// </summary>
    [StringLength(64)]
    public string? TargetHash { get; set; }

    public string? Summary { get; set; }

    /// <summary>
    /// ConcurrencyCheck adds the originally loaded Status to the WHERE clause of updates and
    /// deletes. If another writer changed Status first, SaveChanges affects no row and throws
    /// DbUpdateConcurrencyException.
    /// </summary>
    [ConcurrencyCheck]
    public byte Status { get; set; }

    [StringLength(256)]
    public string RequestedBy { get; set; } = null!;

    public int? RequestedByUserId { get; set; }

    public int? CwTicketId { get; set; }

    public DateTime CreatedDateUtc { get; set; }

    public DateTime UpdatedDateUtc { get; set; }

    public DateTime ExpiresAtUtc { get; set; }

    public int? DecidedByUserId { get; set; }

    public DateTime? DecidedDateUtc { get; set; }

    public string? DecisionComment { get; set; }

    public DateTime? ConsumedAtUtc { get; set; }
}
