namespace TalleRex.EnterpriseServer.Base.System;

/// <summary>
/// Where a privileged access (elevation) request stands.
/// </summary>
public enum PrivilegedAccessManagementRequestStatusEnum
{
    Pending = 1,
    Approved = 2,
    Declined = 3,
    Expired = 4
}
