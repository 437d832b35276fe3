namespace TalleRex.EnterpriseServer.Base.Servers;

/// <summary>
/// A shadow group of a service that privileged access requests grant membership of.
/// </summary>
public class ServicePAMShadowGroup
{
    public int Id { get; set; }
    public int ServiceId { get; set; }
    public string DisplayName { get; set; }
    public string ShadowGroup { get; set; }
    public bool RequiredAuthentication { get; set; }
}
