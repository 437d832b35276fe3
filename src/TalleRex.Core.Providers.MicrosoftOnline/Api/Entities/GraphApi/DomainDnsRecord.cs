namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi
{
    /// <summary>
    /// A DNS record Microsoft 365 asks for on a domain (read from Graph's domainDnsRecord and its
    /// MX, TXT, CNAME and SRV subtypes).
    /// </summary>
    public class DomainDnsRecord
    {
        public string Label { get; set; }
        public string Type { get; set; }
        public string Ttl { get; set; }
        public string Text { get; set; }
        public string MailExchange { get; set; }
        public int? Preference { get; set; }
        public string CanonicalName { get; set; }
        public string NameTarget { get; set; }
        public int? Port { get; set; }
        public int? Priority { get; set; }
        public int? Weight { get; set; }
    }
}
