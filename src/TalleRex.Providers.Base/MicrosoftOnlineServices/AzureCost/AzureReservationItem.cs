namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost;

/// <summary>
/// A reservation of a reservation order; Term and ExpiryDate are the order's.
/// </summary>
public class AzureReservationItem
{
    public string ReservationOrderId { get; set; }
    public string ReservationId { get; set; }
    public string DisplayName { get; set; }
    public string SkuName { get; set; }
    public string Term { get; set; }
    public string ProvisioningState { get; set; }
    public decimal Quantity { get; set; }
    public string AppliedScopeType { get; set; }
    public DateTime? ExpiryDate { get; set; }
    public string Location { get; set; }
}
