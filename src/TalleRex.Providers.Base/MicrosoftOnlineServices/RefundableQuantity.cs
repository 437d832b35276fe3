namespace TalleRex.Providers.Base.MicrosoftOnlineServices;

/// <summary>
/// A quantity of a Partner Center subscription that can still be refunded, and until when.
/// </summary>
public class RefundableQuantity
{
    public RefundableQuantity(int quantity, DateTime allowedUntilDateTime)
    {
        Quantity = quantity;
        AllowedUntilDateTime = allowedUntilDateTime;
    }

    public int Quantity { get; set; }
    public DateTime AllowedUntilDateTime { get; set; }
}
