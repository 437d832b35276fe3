namespace TalleRex.Providers.Base.DNS
{
    /// <summary>
    /// State of a zone. The first four share their numbers with the portal's DnsZoneStateUi.
    /// PrimaryZone is reported by hosted DNS services that cannot suspend zones (the zone simply
    /// is a primary zone); Primary is the same state under its short name.
    /// </summary>
    public enum DnsZoneState
    {
        Unknown = 0,
        Running = 1,
        Paused = 2,
        Unsupported = 3,
        PrimaryZone = 4,
        Primary = PrimaryZone
    }
}
