namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A device as an outside collector reports it (the provider's ExternalMdeMachinesFile): matched to a Defender
/// for Endpoint device by Id, with the urgency the collector gave it and, where set, the organization it belongs to.
/// </summary>
public class ExternalMdeMachine
{
    public string Id { get; set; }
    public string AadDeviceId { get; set; }
    public string ComputerDnsName { get; set; }
    public string LastIpAddress { get; set; }
    public DateTime? LastSeen { get; set; }
    public string OsPlatform { get; set; }
    public long? OsBuildId { get; set; }
    public string[] MachineTags { get; set; }
    public int? CriticalLevel { get; set; }
    public string OrganizationId { get; set; }
}
