namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// Result of adding or removing one protection unit of a policy.
/// </summary>
public class M365BackupUnitChange
{
    public string UnitId { get; set; }
    public string ResourceId { get; set; }
    public string Status { get; set; }
    public string FailedOperation { get; set; }
    public int? ResponseCode { get; set; }
    public string ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public bool Succeeded { get; set; }
}
