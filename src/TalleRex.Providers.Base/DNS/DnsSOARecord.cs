namespace TalleRex.Providers.Base.DNS
{
    /// <summary>
    /// The SOA record of a zone. Serial and timer values are kept as text, as the DNS servers give
    /// them.
    /// </summary>
    public class DnsSOARecord : DnsRecord
    {
        public string PrimaryNsServer { get; set; }

        public string PrimaryPerson { get; set; }

        public string SerialNumber { get; set; }

        public string RefreshInterval { get; set; }

        public string RetryInterval { get; set; }

        public string ExpireLimit { get; set; }

        public string MinimumTimeToLive { get; set; }

        /// <summary>TTL of the SOA record itself.</summary>
        public string SoaTimeToLive { get; set; }
    }
}
