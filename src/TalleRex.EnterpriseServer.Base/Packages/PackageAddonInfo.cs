using System;

namespace TalleRex.EnterpriseServer.Base.Packages;

/// <summary>
/// An add-on plan bought for a space: quantity, status and dates, with the plan's fees.
/// </summary>
public class PackageAddonInfo
{
    public int? PackageAddonId { get; set; }
    public int PlanId { get; set; }
    public int PackageId { get; set; }
    public string PlanName { get; set; }
    public string Comments { get; set; }
    public int Quantity { get; set; }
    public DateTime? PurchaseDate { get; set; }
    public PackageStatus StatusId { get; set; }
    public string StatusName { get; set; }
    public bool IsEcommerceManaged { get; set; }
    public int? ModifiedByUserId { get; set; }
    public string ModifiedByUser { get; set; }
    public int? UserCreatorId { get; set; }
    public string Package { get; set; }
    public bool IsPeak { get; set; }
    public int? PeakQuantity { get; set; }
    public DateTime? PeakPurchaseDate { get; set; }
    public DateTime? PeakReleaseDate { get; set; }
    public decimal PlanSetupFee { get; set; }
    public decimal PlanRecurringFee { get; set; }
    public string PlanCurrency { get; set; }
    public int RowCount { get; set; }
    /// <summary>The support ticket that asked for the change (the add-on history's Ticket).</summary>
    public string Ticket { get; set; }
}
