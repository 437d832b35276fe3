namespace TalleRex.Providers.Base.DNS
{
    /// <summary>
    /// One record of a zone. RecordName is the host label relative to the zone (empty for the
    /// apex); RecordData holds the value (address, target host, text). The Mx/Srv/Caa fields are
    /// read only for records of those types. A TimeToLive of 0 means "not set".
    /// </summary>
    public class DnsRecord
    {
        public string RecordName { get; set; }

        public DnsRecordType RecordType { get; set; }

        public string RecordData { get; set; }

        /// <summary>Provider-specific extra data kept with the record (e.g. JSON metadata).</summary>
        public string RecordText { get; set; }

        public uint TimeToLive { get; set; }

        public int MxPriority { get; set; }

        public int SrvPriority { get; set; }

        public int SrvWeight { get; set; }

        public int SrvPort { get; set; }

        public int CaaFlags { get; set; }

        public string CaaTag { get; set; }

        public string CaaValue { get; set; }
    }
}
