namespace TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;

/// <summary>
/// An invoice of the partner: billing period, totals in its currency and the link to its PDF.
/// </summary>
public class PartnerInvoice
{
    public string Id { get; set; }
    public DateTimeOffset InvoiceDate { get; set; }
    public string CurrencyCode { get; set; }
    public decimal TotalAmount { get; set; }
    public decimal PaidAmount { get; set; }
    public DateTimeOffset BillingPeriodStartDate { get; set; }
    public DateTimeOffset BillingPeriodEndDate { get; set; }
    public string PdfDownloadLink { get; set; }
    public PartnerInvoiceItem[] Items { get; set; }
}
