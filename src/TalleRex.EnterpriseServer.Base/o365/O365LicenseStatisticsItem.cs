using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

namespace TalleRex.EnterpriseServer.Base.o365;

/// <summary>
/// One licence subscription of an organization: its units (total, valid, assigned, suspended), term, renewal and quota.
/// </summary>
public class O365LicenseStatisticsItem
{
    public string Name { get; set; }
    public string Id { get; set; }
    public int Total { get; set; }
    public int Valid { get; set; }
    public int TotalPartner { get; set; }
    public int Suspended { get; set; }
    public string Expired { get; set; }
    public string ExpiredDate { get; set; }
    public DateTime RenewalDate { get; set; }
    public int Assigned { get; set; }
    public QuotaValueInfo Quota { get; set; }
    public string Status { get; set; }
    public string SuspensionReason { get; set; }
    public int RowSpan { get; set; }
    public bool IsTrial { get; set; }
    public string Info { get; set; }
    public string NameChain { get; set; }
    public string OfferIdsChain { get; set; }
    public string UnitType { get; set; }
    public string OfferId { get; set; }
    public bool IsNewCommerce { get; set; }
    public string TermDuration { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime? CancellationAllowedUntilDate { get; set; }
    public bool AutoRenewEnabled { get; set; }
    public int ScheduledForReductionValue { get; set; }
    public string ScheduledForReduction { get; set; }
    public O365Offer Offer { get; set; }
    public int WarningUnits { get; set; }
    public RefundableQuantity[] RefundableQuantities { get; set; }
}
