/*
 * Request statuses numbered 1 to 4; no member has the value 0.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess;

public enum PamRequestStatusUi
{
    Pending = 1,
    Approved = 2,
    Declined = 3,
    Expired = 4
}
