namespace TalleRex.Providers.Base.MicrosoftOnlineServices.ServicesHealth;

/// <summary>
/// Health of one Microsoft 365 service with its current issues.
/// </summary>
public class ServiceHealth
{
    public string Id { get; set; }
    public string Service { get; set; }
    public ServiceHealthStatuses Status { get; set; }
    public ServiceHealthIssue[] Issues { get; set; }
}
