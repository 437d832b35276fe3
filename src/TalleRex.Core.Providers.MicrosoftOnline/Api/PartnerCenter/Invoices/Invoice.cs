using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Invoices;

/// <summary>
/// A partner invoice with its billing period, totals and PDF link.
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class Invoice
{
    public string Id { get; set; }
    public DateTime InvoiceDate { get; set; }
    public string CurrencyCode { get; set; }
    public decimal TotalCharges { get; set; }
    public decimal PaidAmount { get; set; }
    public DateTime BillingPeriodStartDate { get; set; }
    public DateTime BillingPeriodEndDate { get; set; }
    public Uri PdfDownloadLink { get; set; }
}
