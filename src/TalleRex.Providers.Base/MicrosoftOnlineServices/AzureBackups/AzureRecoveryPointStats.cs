namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// The newest and oldest recovery points of an item and how many there are.
/// </summary>
public class AzureRecoveryPointStats
{
    public DateTime? Latest { get; set; }
    public DateTime? Oldest { get; set; }
    public int? Total { get; set; }
}
