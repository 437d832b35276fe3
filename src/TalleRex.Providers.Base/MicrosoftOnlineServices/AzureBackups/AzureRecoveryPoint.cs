namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// One recovery point of a protected VM.
/// </summary>
public class AzureRecoveryPoint
{
    public string Id { get; set; }
    public DateTime? Date { get; set; }
    public bool Consistency { get; set; }
}
