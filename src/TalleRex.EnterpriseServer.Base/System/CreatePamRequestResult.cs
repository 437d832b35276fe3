namespace TalleRex.EnterpriseServer.Base.System;

/// <summary>
/// Outcome of creating a privileged access request.
/// </summary>
public enum CreatePamRequestResult
{
    RequestCreated = 0,
    RequestCreatedAndApproved = 1
}
