// ReSharper disable once CheckNamespace
namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// Mutable settings bag for tenant application credentials plus tenant and subscription ids.
    /// Nothing validates it, so any property may be null.
    /// </summary>
    public class AzureApiAuthParameters
    {
        public string TenantApplicationId { get; set; }
        public string TenantApplicationSecret { get; set; }
        public string TenantApplicationCertificateBase64 { get; set; }
        public string TenantId { get; set; }
        public string SubscriptionId { get; set; }
    }
}
