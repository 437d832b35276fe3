namespace TalleRex.EnterpriseServer.Base.System;

/// <summary>
/// A shadow group granted by a privileged access request, with the group's name and settings as they were at request time.
/// </summary>
public class PAMRequestShadowGroup
{
    public int Id { get; set; }
    public int PAMRequestId { get; set; }
    public int GroupId { get; set; }
    public string DisplayNameHistory { get; set; }
    public string ShadowGroupHistory { get; set; }
    public bool RequiredAuthenticationHistory { get; set; }
}
