namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling;

/// <summary>
/// An Azure rate card of one region and currency, with the meter it was read from.
/// </summary>
public class RateCard
{
    public long Id { get; set; }
    public string Region { get; set; }
    public string Currency { get; set; }
    public string OfferType { get; set; }
    public string MeterName { get; set; }
    public string MeterCategory { get; set; }
    public string MeterSubCategory { get; set; }
    public string MeterDetails { get; set; }
    public string UnitOfMeasure { get; set; }
    public string MeterStatus { get; set; }
    public string[] Tags { get; set; }
}
