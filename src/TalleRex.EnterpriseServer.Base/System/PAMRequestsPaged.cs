namespace TalleRex.EnterpriseServer.Base.System;

/// <summary>
/// One page of privileged access requests and the total count matching the filter.
/// </summary>
public class PAMRequestsPaged
{
    public int Count { get; set; }
    public PrivilegedAccessManagementRequestExtended[] Items { get; set; }
}
