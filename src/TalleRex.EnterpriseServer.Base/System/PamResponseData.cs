namespace TalleRex.EnterpriseServer.Base.System;

/// <summary>
/// The current user's privileged access state: whether access is held, the status of the last request and the
/// counts of pending requests.
/// </summary>
public class PamResponseData
{
    public bool HasUserAccess { get; set; }
    public PrivilegedAccessManagementRequestStatusEnum AccessStatus { get; set; }
    public string Comment { get; set; }
    public int TotalPendingCount { get; set; }
    public int AllPendingCount { get; set; }
    /// <summary>Set when AllPendingCount is left to the portal, which counts by the peer's own PAM grants.</summary>
    public bool CountsPendingRequests { get; set; }
}
