namespace TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess;

/// <summary>
/// Zero means the request was created but still needs approval.
/// </summary>
public enum CreatePamRequestResultUi
{
    RequestCreated = 0,
    RequestCreatedAndApproved = 1,
    // The PAM page's names: a request approved at once needed no approval; a created one waits for it.
    RequestedApprovalNotRequired = RequestCreatedAndApproved,
    RequestedApprovalRequired = RequestCreated
}
