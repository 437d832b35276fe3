namespace TalleRex.Providers.Base.DNS
{
    public class DnsZoneStateEntry
    {
        public string ZoneName { get; set; }

        public DnsZoneState State { get; set; }
    }
}
