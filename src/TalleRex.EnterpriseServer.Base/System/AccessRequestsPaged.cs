namespace TalleRex.EnterpriseServer.Base.System;

/// <summary>
/// One page of access requests and the total count matching the filter.
/// </summary>
public class AccessRequestsPaged
{
    public int Count { get; set; }
    public AccessRequestHistoryItem[] Items { get; set; }
}
