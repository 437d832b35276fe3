namespace TalleRex.EnterpriseServer.Base.System;

/// <summary>
/// A shadow group an access user holds active access to, and for how many seconds.
/// </summary>
public class PrivilegedAccessManagementUserDataGroup
{
    public int GroupId { get; set; }
    public string DisplayName { get; set; }
    public int TimeToLeave { get; set; }
}
