/*
 * Fetches service health overviews together with their issues and translates the Graph models into
 * the application's own health types. GetHealthOverviews makes one blocking request, then passes
 * each overview through the Convert overloads for the record, each issue and the two enums. Enum
 * values are matched by member name as a string, with a fallback when no name matches. That
 * fallback is None for status and Advisory for classification.
 */
using TalleRex.Providers.Base.MicrosoftOnlineServices.ServicesHealth;
using Microsoft.Graph.Admin.ServiceAnnouncement.HealthOverviews;
using Microsoft.Graph.Models;
using ServiceHealth = TalleRex.Providers.Base.MicrosoftOnlineServices.ServicesHealth.ServiceHealth;
using ServiceHealthIssue = TalleRex.Providers.Base.MicrosoftOnlineServices.ServicesHealth.ServiceHealthIssue;
using ServiceHealthClassificationType = TalleRex.Providers.Base.MicrosoftOnlineServices.ServicesHealth.ServiceHealthClassificationType;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

public class MicrosoftGraphApiClientServiceHealth : MicrosoftGraphApiClient
{
    public MicrosoftGraphApiClientServiceHealth(string clientId, string clientSecret, string tenantID) : base(clientId, clientSecret, tenantID)
    {

    }

    public IList<ServiceHealth> GetHealthOverviews()
    {
        return Task.Run(async () => await this.Client.Admin.ServiceAnnouncement.HealthOverviews.GetAsync(
            config =>
            {
                // The issues are requested in the same call so each overview arrives with the
                // issue list that Convert reads straight away.
                config.QueryParameters.Expand = ["issues"];
            })).Result.Value.Select(this.Convert).ToList();
    }

    private ServiceHealth Convert(Microsoft.Graph.Models.ServiceHealth serviceHealth)
    {
        return new ServiceHealth()
        {
            Id = serviceHealth.Id,
            Service = serviceHealth.Service,
            Status = serviceHealth.Status != null ? this.Convert(serviceHealth.Status.Value) : ServiceHealthStatuses.None,
            Issues = serviceHealth.Issues.Select(this.Convert).ToArray()
        };
    }

    private ServiceHealthIssue Convert(Microsoft.Graph.Models.ServiceHealthIssue serviceHealthIssue)
    {
        return new ServiceHealthIssue
        {
            Feature = serviceHealthIssue.Feature,
            Id = serviceHealthIssue.Id,
            Title = serviceHealthIssue.Title,
            FeatureGroup = serviceHealthIssue.FeatureGroup,
            IsResolved = serviceHealthIssue.IsResolved ?? false,
            ImpactDescription = serviceHealthIssue.ImpactDescription,
            EndDateTime = serviceHealthIssue.EndDateTime,
            LastModifiedDateTime = serviceHealthIssue.LastModifiedDateTime ?? serviceHealthIssue.StartDateTime,
            StartDateTime = serviceHealthIssue.StartDateTime,
            ClassificationType = serviceHealthIssue.Classification != null ? this.Convert(serviceHealthIssue.Classification.Value) : ServiceHealthClassificationType.Advisory
        };
    }

    private ServiceHealthStatuses Convert(ServiceHealthStatus serviceHealthStatus)
    {

        // ToString on an enum returns the member name, so the mapping relies on both enums
        // spelling their members identically. The comparison is exact and case-sensitive.
        var statuses = Enum.GetValues(typeof(ServiceHealthStatuses)).Cast<ServiceHealthStatuses>().ToArray();

        // A Graph status whose name has no counterpart in ServiceHealthStatuses returns None
        // instead of throwing.
        if (!statuses.Any(status => status.ToString() == serviceHealthStatus.ToString()))
            return ServiceHealthStatuses.None;

        // The list is scanned a second time, and the first member with the matching name is
        // returned.
        return statuses.First(status => status.ToString() == serviceHealthStatus.ToString());
    }

    private ServiceHealthClassificationType Convert(Microsoft.Graph.Models.ServiceHealthClassificationType classificationType)
    {

        // The same name-matching approach is applied to classifications.
        var statuses = Enum.GetValues(typeof(ServiceHealthClassificationType)).Cast<ServiceHealthClassificationType>().ToArray();

        // An unmatched classification name falls back to Advisory.
        if (!statuses.Any(status => status.ToString() == classificationType.ToString()))
            return ServiceHealthClassificationType.Advisory;

        return statuses.First(status => status.ToString() == classificationType.ToString());
    }
}
