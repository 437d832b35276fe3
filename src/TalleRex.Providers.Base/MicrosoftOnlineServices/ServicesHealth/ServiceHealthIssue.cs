using System;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.ServicesHealth;

/// <summary>
/// One issue reported for a Microsoft 365 service.
/// </summary>
public class ServiceHealthIssue
{
    public string Id { get; set; }
    public string Title { get; set; }
    public string Feature { get; set; }
    public string FeatureGroup { get; set; }
    public bool IsResolved { get; set; }
    public string ImpactDescription { get; set; }
    public ServiceHealthClassificationType ClassificationType { get; set; }
    public DateTimeOffset? StartDateTime { get; set; }
    public DateTimeOffset? EndDateTime { get; set; }
    public DateTimeOffset? LastModifiedDateTime { get; set; }
}
