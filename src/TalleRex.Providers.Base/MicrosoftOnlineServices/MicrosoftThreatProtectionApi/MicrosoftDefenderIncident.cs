using System.Net;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi;

/// <summary>
/// A Microsoft 365 Defender incident with its alerts, or the API error that came instead (HasErrors);
/// Severity and Status keep the API's text beside the member it names.
/// </summary>
public class MicrosoftDefenderIncident
{
    public string IncidentName { get; set; }
    public string IncidentUri { get; set; }
    public long IncidentId { get; set; }
    public string[] Tags { get; set; }
    public EnumParsedValueModel<MicrosoftDefenderIncidentSeverityEnum> Severity { get; set; }
    public EnumParsedValueModel<MicrosoftDefenderIncidentStatusEnum> Status { get; set; }
    public string AssignedTo { get; set; }
    public string Classification { get; set; }
    public string Determination { get; set; }
    public DateTime? CreatedTime { get; set; }
    public List<MicrosoftDefenderIncidentAlert> Alerts { get; set; }
    public string FullJson { get; set; }
    public bool HasErrors { get; set; }
    public string ApiUrl { get; set; }
    public HttpStatusCode ErrorStatusCode { get; set; }
    public string? ErrorResponseContent { get; set; }
}
