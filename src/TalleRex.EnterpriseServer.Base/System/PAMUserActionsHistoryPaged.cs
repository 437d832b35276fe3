namespace TalleRex.EnterpriseServer.Base.System;

/// <summary>
/// One page of privileged access user actions and the total count matching the filter.
/// </summary>
public class PAMUserActionsHistoryPaged
{
    public int Count { get; set; }
    public PrivilegedAccessManagementRequestHistoryExtended[] Items { get; set; }
}
