namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling;

/// <summary>
/// A meter of the Azure rate card.
/// </summary>
public class Meter
{
    public long Id { get; set; }
    public string MeterName { get; set; }
    public string MeterCategory { get; set; }
    public string MeterSubCategory { get; set; }
    public string UnitOfMeasure { get; set; }
}
