namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

/// <summary>
/// The numbers are stored values; add new types only at the end.
/// </summary>
public enum TransactionTypeUi
{
    Payment = 0,
    Refund = 1,
    Charge = 2,
    AdjustmentDebit = 3,
    OfflinePayment = 4,
    Cancellation = 5,
    Reactivation = 6,
    AdjustmentCredit = 7,
    Check = 8,
    WireTransfer = 9,
    Removal = 10,
    /// <summary>A financial record added by hand (Offline payment).</summary>
    AddFinancialRecord = 11,
    /// <summary>Payment kinds the portal names (receipts are shown for them).</summary>
    AdvancePayment = 12,
    DownPayment = 13,
    FoundationPayment = 14,
    /// <summary>A financial record corrected by hand (Offline payment offers it beside AddFinancialRecord).</summary>
    EditFinancialRecord = 15
}
