namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost;

/// <summary>
/// How much of a reservation was used on one day or month (its usage summary).
/// </summary>
public class AzureReservationUtilizationItem
{
    public string ReservationOrderId { get; set; }
    public string ReservationId { get; set; }
    public string SkuName { get; set; }
    public DateTime UsageDate { get; set; }
    public double? AverageUtilizationPercentage { get; set; }
    public double? MinUtilizationPercentage { get; set; }
    public double? MaxUtilizationPercentage { get; set; }
    public double? ReservedHours { get; set; }
    public double? UsedHours { get; set; }
}
