namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling;

/// <summary>
/// One page of Azure rate card meters and the count of all that match.
/// </summary>
public class MetersPaged
{
    public int RecordsCount { get; set; }
    public Meter[] Meters { get; set; }
}
