namespace TalleRex.Providers.Base.MicrosoftOnlineServices.SensitivityLabels;

/// <summary>
/// Whether a tenant holds every sensitivity label of the standard set, with the labels found and missing.
/// </summary>
public class SensitivityLabelComplianceStatus
{
    public bool IsCompliant { get; set; }
    public string[] MissingLabels { get; set; } = [];
    public string[] MatchedLabels { get; set; } = [];
    public int TenantLabelCount { get; set; }
    public TenantSensitivityLabel[] TenantLabels { get; set; } = [];
    public string? Exception { get; set; }
}
