namespace TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;

/// <summary>
/// The partner security group an access assignment grants its roles to.
/// </summary>
public class AccessContainer
{
    public string AccessContainerId { get; set; }
    public string AccessContainerName { get; set; }
    public string AccessContainerType { get; set; }
}
