/*
 * One row of the privileged access request history, combining ids, user names and email, PAM
 * identity, requested time, reason, status values, IP address, comment, group info and timestamps.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation.PamHistory;

public class PamRequestHistoryRow
{
    public int Id { get; set; }
    public Guid AccessTokenGuid { get; set; }
    public int CustomerId { get; set; }
    public string? CustomerUsername { get; set; }
    public string? AccessUserUsername { get; set; }
    public string? AccessUserEmail { get; set; }
    public string? AccessUserPAMIdentity { get; set; }
    public string? UpdatedBy { get; set; }
    public int TimeToLeave { get; set; }
    public string? ReasonForElevation { get; set; }
    /// <summary>
    /// AccessStatus is always set, while CurrentAccessStatus is a separate UI enum that may be
    /// null.
    /// </summary>
    public PamRequestStatus AccessStatus { get; set; }
    public PamAccessStatusUi? CurrentAccessStatus { get; set; }
    public string? IPAddress { get; set; }
    public string? Comment { get; set; }
    public DateTime? CreatedDate { get; set; }
    public DateTime? UpdatedDate { get; set; }
    public string? GroupInfo { get; set; }
    /// <summary>
    /// RequestType defaults to PrivilegedAccess, so a row built without setting it counts as
    /// privileged access.
    /// </summary>
    public AccessRequestTypeUi RequestType { get; set; } = AccessRequestTypeUi.PrivilegedAccess;  
    public int AccessUserId { get; set; }
    public int LinkedItemId { get; set; }
    public string? Requested { get; set; }
    /// <summary>
    /// Computed from RequestType on each read; it has no setter and stores nothing of its own.
    /// </summary>
    public bool IsPrivilegedAccess => RequestType == AccessRequestTypeUi.PrivilegedAccess;
}
