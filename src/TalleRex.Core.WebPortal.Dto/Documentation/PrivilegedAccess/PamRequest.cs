/*
 * A privileged access request as seen by the UI: token Guid, customer and user ids, requested
 * time, request and current status, audit fields, comment, reason, expiration date and IP address.
 */
using TalleRex.Core.WebPortal.Dto.Documentation.PamHistory;

namespace TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess;

public class PamRequest
{
    public int     Id                    { get; set; }
    public Guid    AccessTokenGuid       { get; set; }
    public int     CustomerId            { get; set; }
    public int     AccessUserId          { get; set; }
    public int     TimeToLeave           { get; set; }
    public PamRequestStatusUi AccessStatus          { get; set; }
    public PamAccessStatusUi CurrentAccessStatus { get; set; }
    public DateTime CreatedDate           { get; set; }
    /// <summary>
    /// UpdatedDate and UpdatedBy are nullable, while CreatedDate and ExpirationDate are always
    /// present.
    /// </summary>
    public DateTime? UpdatedDate          { get; set; }
    /// <summary>
    /// UpdatedBy is an id here; PamRequestData carries UpdatedByUsername and UpdatedByEmail beside
    /// the request.
    /// </summary>
    public int?    UpdatedBy             { get; set; }
    public string  Comment               { get; set; } = string.Empty;
    public string  ReasonForElevation    { get; set; } = string.Empty;
    public DateTime ExpirationDate       { get; set; }
    public string  IPAddress             { get; set; } = string.Empty;
}
