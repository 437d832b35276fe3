namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device property filter.
/// </summary>
public enum DevicePropertyFilter
{
    AllowAllV4Network,
    AllowAllV6Network,
    FriendlyName,
    None,
    AzureAdMigrationStatus,
    Domain,
    ExtensionsStatus,
    ExternalIpV4,
    ExternalIpV6,
    LocationAware,
    PolicyComplianceState,
    ReportingErrorsExists,
}
