namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.Prices;

/// <summary>
/// One price tier of an Azure rate card meter: the price per unit from Quantity units on.
/// </summary>
public class RateUi
{
    public decimal Quantity { get; set; }
    public decimal Price { get; set; }
}
