using System.Net;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A security alert of a tenant, or the API error that came instead (check HasErrors first).
/// Severity and Status keep the API's text beside the member it names.
/// </summary>
public class SecurityAlert
{
    public string Id { get; set; }
    public string AzureTenantId { get; set; }
    public string AzureSubscriptionId { get; set; }
    public string[] Tags { get; set; }
    public string ActivityGroupName { get; set; }
    public string AssignedTo { get; set; }
    public string Category { get; set; }
    public string[] Comments { get; set; }
    public DateTime CreatedDateTime { get; set; }
    public string Description { get; set; }
    public DateTime? LastModifiedDateTime { get; set; }
    public EnumParsedValueModel<SecurityAlertSeverity> Severity { get; set; }
    public string[] SourceMaterials { get; set; }
    public EnumParsedValueModel<SecurityAlertStatus> Status { get; set; }
    public string Title { get; set; }
    public SecurityAlertUserState[] UserStates { get; set; }
    public SecurityAlertVendorInformation VendorInformation { get; set; }
    public string IncidentId { get; set; }
    public string AlertWebUrl { get; set; }
    public string IncidentWebUrl { get; set; }
    public string ServiceSource { get; set; }
    public string Classification { get; set; }
    public string Determination { get; set; }
    public bool HasErrors { get; set; }
    public string ApiUrl { get; set; }
    public HttpStatusCode ErrorStatusCode { get; set; }
    public string? ErrorResponseContent { get; set; }
}
