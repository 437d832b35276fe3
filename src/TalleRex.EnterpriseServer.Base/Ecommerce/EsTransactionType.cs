namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// The kind of a customer balance transaction.
/// </summary>
public enum EsTransactionType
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
    AddFinancialRecord = 11,
    AdvancePayment = 12,
    DownPayment = 13,
    FoundationPayment = 14,
}
