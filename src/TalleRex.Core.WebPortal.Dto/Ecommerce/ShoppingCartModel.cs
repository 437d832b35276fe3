namespace TalleRex.Core.WebPortal.Dto.Ecommerce;

/// <summary>
/// One line of the shopping cart.
/// </summary>
public class ShoppingCartModel
{
    public int PlanId { get; set; }
    public int ImageId { get; set; }
    public string Name { get; set; }
    public decimal SetupFee { get; set; }
    /// <summary>
    /// Overriden amounts sit beside SetupFee and Price so the catalogue values stay available
    /// alongside them.
    /// </summary>
    public decimal OverridenSetupFee { get; set; }
    public int Quantity { get; set; }
    /// <summary>
    /// OldQuantity keeps the previous quantity so a change can be compared with it.
    /// </summary>
    public int OldQuantity { get; set; }
    public decimal OverridenPrice { get; set; }
    public decimal Price { get; set; }
    public decimal Subtotal { get; set; }

    /// <summary>
    /// Product should not be deleted from the cart (for example, required product).
    /// </summary>
    public bool ReadOnly { get; set; }

    /// <summary>
    /// AllowDelete is a separate flag from ReadOnly.
    /// </summary>
    public bool AllowDelete { get; set; }

    /// <summary>
    ///  Is not null when min billing date is not current date.
    /// </summary>
    public DateTime? MinBillingDate { get; set; }

    /// <summary>
    /// True if should be shown date selection control to edit min billing date for this item.
    /// </summary>
    public bool MinBillingDateVisible { get; set; }

    public int PackageId { get; set; }
    public int Term { get; set; }
    public bool IsEditSetupFee { get; set; }
    public bool IsEditPrice { get; set; }
    /// <summary>
    /// OriginalPrice is nullable, so a missing original price is distinct from zero.
    /// </summary>
    public decimal? OriginalPrice { get; set; }
    public DateTime? StartBillingDate { get; set; }
    public bool StartBillingDateVisible { get; set; }
}
