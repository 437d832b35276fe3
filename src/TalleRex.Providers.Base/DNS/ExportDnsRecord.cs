namespace TalleRex.Providers.Base.DNS
{
    /// <summary>A zone record in provider-neutral form, for moving zones between DNS providers.</summary>
    public class ExportDnsRecord
    {
        public string ZoneName { get; set; }

        public string HostName { get; set; }

        public DnsRecordType RecordType { get; set; }

        public string RecordData { get; set; }

        public string Timestamp { get; set; }

        public uint TimeToLive { get; set; }
    }
}
