namespace TalleRex.Providers.Base.MicrosoftOnlineServices;

/// <summary>
/// An amount of a subscription that can be refunded until the given time.
/// </summary>
public class RefundableQuantity
{
    public RefundableQuantity()
    {
    }

    public RefundableQuantity(int quantity, DateTime allowedUntilDateTime)
    {
        Quantity = quantity;
        AllowedUntilDateTime = allowedUntilDateTime;
    }

    public int Quantity { get; set; }
    public DateTime AllowedUntilDateTime { get; set; }
}
