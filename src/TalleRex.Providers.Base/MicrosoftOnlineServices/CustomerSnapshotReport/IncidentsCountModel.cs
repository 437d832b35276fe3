namespace TalleRex.Providers.Base.MicrosoftOnlineServices.CustomerSnapshotReport;

/// <summary>
/// Counts of a tenant's unresolved Microsoft Defender incidents, in all and by severity.
/// </summary>
public class IncidentsCountModel
{
    public long UnresolvedCount { get; set; }
    public long HighSeverityCount { get; set; }
    public long MediumSeverityCount { get; set; }
    public long LowSeverityCount { get; set; }
}
