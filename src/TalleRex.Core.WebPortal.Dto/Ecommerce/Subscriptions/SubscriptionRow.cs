/*
 * A subscription list row: package, product, addons and organizations as text, plus price, term,
 * balance, quantity and cancel flag.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

public class SubscriptionRow
{
    public int Id { get; set; }
    public int PackageId { get; set; }
    public string PackageName { get; set; }
    public string Product { get; set; }
    public string Addons { get; set; }
    public decimal Price { get; set; }
    public string Term { get; set; }
    /// <summary>
    /// All three dates are nullable, so any may be missing.
    /// </summary>
    public DateTime? CreatedAt { get; set; }
    public DateTime? CancelledAt { get; set; }
    public DateTime? NextBillingAt { get; set; }
    public decimal Balance { get; set; }
    public bool CancelAtEndOfPeriod { get; set; }
    public int Quantity { get; set; }    
    public string Organizations { get; set; }
}
