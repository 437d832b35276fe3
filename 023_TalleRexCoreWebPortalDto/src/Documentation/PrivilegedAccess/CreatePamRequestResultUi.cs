namespace TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess;

/// <summary>
/// Zero means the request was created but still needs approval.
/// </summary>
public enum CreatePamRequestResultUi
{
    RequestCreated = 0,
    RequestCreatedAndApproved = 1
}
