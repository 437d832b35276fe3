namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling;

/// <summary>
/// A price of a meter from a quantity on.
/// </summary>
public class Rate
{
    public decimal Quantity { get; set; }
    public decimal Price { get; set; }
}
