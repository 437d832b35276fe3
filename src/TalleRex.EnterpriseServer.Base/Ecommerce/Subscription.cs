namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// A customer's subscription to a product price (or add-on) for a package.
/// </summary>
public class Subscription
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public DateTime? ArchivedAt { get; set; }
    public DateTime CreatedAt { get; set; }
    public DateTime NextBillingAt { get; set; }
    public DateTime? CanceledAt { get; set; }
    public int? PackageAddonId { get; set; }
    public int PriceId { get; set; }
    public int? PackageId { get; set; }
    public bool CancelAtEndOfPeriod { get; set; }
    public int? ParentId { get; set; }
    public int? PaymentProfileId { get; set; }
    public string CustomerPo { get; set; }
}
