namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.PartnerCenterRestApi.BillingV2
{
    /// <summary>
    /// One line of a partner billing (V2) daily rated usage export: one meter's usage of a customer's
    /// Azure plan entitlement on one day (the export names its fields as these properties).
    /// </summary>
    public class UsageData
    {
        public string PartnerId { get; set; }
        public string CustomerId { get; set; }
        public string CustomerName { get; set; }
        public DateTime UsageDate { get; set; }
        public string MeterId { get; set; }
        public string MeterName { get; set; }
        public string MeterCategory { get; set; }
        public string MeterSubCategory { get; set; }
        public decimal Quantity { get; set; }
        public string Unit { get; set; }
        public string ResourceUri { get; set; }
        public string? ResourceLocation { get; set; }
        public decimal BillingPreTaxTotal { get; set; }
        public string EntitlementId { get; set; }
        public decimal EffectiveUnitPrice { get; set; }
        public string BillingCurrency { get; set; }
        public decimal? PartnerEarnedCreditPercentage { get; set; }
    }
}
